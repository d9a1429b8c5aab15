using System;
using System.Collections.Generic;
using System.Linq;
using WMMediaPlayer.Infrastructure;

namespace WMMediaPlayer.Core
{
    /// <summary>
    /// Picks the next file for the current SwitchMode. Until SetSwitchModel is called, switchMode is
    /// default(SwitchMode).
    /// </summary>
    public class SwitchModelController : ISwitchModeController
    {

        SwitchMode switchMode;

        Dictionary<SwitchMode, Func<MediaFileModel[], MediaFileModel, MediaFileModel>> strategies
            = new Dictionary<SwitchMode, Func<MediaFileModel[], MediaFileModel, MediaFileModel>>();


       
        public SwitchModelController()
        {
            strategies.Add(SwitchMode.ListLoop,
                new Func<MediaFileModel[], MediaFileModel, MediaFileModel>((files, file) =>
                {
                    // A current file not in the list gives -1, so ListLoop returns the first file. An
                    // empty list throws.
                    var i = files.ToList().IndexOf(file);
                    if (i + 1 >= files.Length)
                    {
                        i = 0;
                    }
                    else
                    {
                        i++;
                    }
                    return files[i];
                }));

            strategies.Add(SwitchMode.JustStop,
               new Func<MediaFileModel[], MediaFileModel, MediaFileModel>((files, file) =>
               {
                   // JustStop never offers a next file.
                   return null;
               }));

            strategies.Add(SwitchMode.SingleLoop,
                   new Func<MediaFileModel[], MediaFileModel, MediaFileModel>((files, file) =>
                   {
                       return file;
                   }));
            strategies.Add(SwitchMode.Random,
                   new Func<MediaFileModel[], MediaFileModel, MediaFileModel>((files, file) =>
                   {
                       // Excludes the current file. If no other file remains, the current file is
                       // picked again. Each call makes a new Random, so calls in quick succession
                       // may pick the same index.
                       var candidates = files.Where(v => v != file).DefaultIfEmpty(file);
                       Random random = new Random();
                       int index= random.Next(0, candidates.Count());
                       return candidates.ToList()[index];
                   }));
        }

        public MediaFileModel GetMediaFileBySwitchModel(IEnumerable<MediaFileModel> mediaFiles, MediaFileModel current)
        {
            // Throws KeyNotFoundException when switchMode has no registered strategy.
            return strategies[switchMode].Invoke(mediaFiles.ToArray(), current);
        
        }

        public void SetSwitchModel(SwitchMode model)
        {
            switchMode = model;
        }
    }
}
