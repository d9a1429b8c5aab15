using System;
using System.Collections.Generic;
using System.Linq;
using WMMediaPlayer.Infrastructure;

namespace WMMediaPlayer.Core
{
    /// <summary>
    /// Picks the next file for the current SwitchMode. Until SetSwitchModel is called, sm is
    /// default(SwitchMode).
    /// </summary>
    public class SwitchModelController : ISwitchModeController
    {

        SwitchMode sm;

        Dictionary<SwitchMode, Func<MediaFileModel[], MediaFileModel, MediaFileModel>> Stratege
            = new Dictionary<SwitchMode, Func<MediaFileModel[], MediaFileModel, MediaFileModel>>();


       
        public SwitchModelController()
        {
            Stratege.Add(SwitchMode.ListLoop,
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

            Stratege.Add(SwitchMode.JustStop,
               new Func<MediaFileModel[], MediaFileModel, MediaFileModel>((files, file) =>
               {
                   // JustStop never offers a next file.
                   return null;
               }));

            Stratege.Add(SwitchMode.SingleLoop,
                   new Func<MediaFileModel[], MediaFileModel, MediaFileModel>((files, file) =>
                   {
                       return file;
                   }));
            Stratege.Add(SwitchMode.Random,
                   new Func<MediaFileModel[], MediaFileModel, MediaFileModel>((files, file) =>
                   {
                       // Excludes the current file. If no other file remains, the current file is
                       // picked again. Each call makes a new Random, so calls in quick succession
                       // may pick the same index.
                       var cur = files.Where(v => v != file).DefaultIfEmpty(file);
                       Random random = new Random();
                       int mod= random.Next(0, cur.Count());
                       return cur.ToList()[mod];
                   }));
        }

        public MediaFileModel GetMediaFileBySwitchModel(IEnumerable<MediaFileModel> mediaFiles, MediaFileModel current)
        {
            // Throws KeyNotFoundException when sm has no registered strategy.
            return Stratege[sm].Invoke(mediaFiles.ToArray(), current);
        
        }

        public void SetSwitchModel(SwitchMode model)
        {
            sm = model;
        }
    }
}
