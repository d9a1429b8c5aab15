/*
 * Checks the eased values of ProgressValueCalc on a dedicated dispatcher thread, and the equality
 * rules of the option record types. The progress test drives the calculator from its own event:
 * once a value passes 40 it calls Done, then counts the values that follow until Completed shuts
 * the dispatcher down.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using FormatFactoryModel;
using FormatFactoryModel.ClassEntity;
using VideoFormatConvert.Tool;
using Xunit;

namespace WMMediaPlayer.Tests.Media
{
    /// <summary>
    /// 006 FormatFactoryModel：缓动进度条和选项记录的比较规则
    /// </summary>
    public class FormatFactoryModelTests
    {
        [Fact]
        public void ProgressValueCalcEasesTowardTheStepAndFinishesAfterDone()
        {
            var values = new List<double>();
            var afterDone = -1;
            var completed = 0;
            // The calculator is created and run on a thread that owns a Dispatcher; Dispatcher.Run
            // blocks until the Completed handler calls InvokeShutdown, so Join returns only after
            // the run has finished.
            var thread = new Thread(() =>
            {
                var pvc = new ProgressValueCalc();
                pvc.ProgressValueChanged += (s, e) =>
                {
                    values.Add(e.Value);
                    // afterDone stays -1 until the first value above 40; Done is called at that
                    // point, and each later value increments it.
                    if (afterDone >= 0) afterDone++;
                    else if (e.Value > 40) { afterDone = 0; pvc.Done(); }
                };
                pvc.Completed += (s, e) => { completed++; Dispatcher.CurrentDispatcher.InvokeShutdown(); };
                // Values before Done are expected to stay at or below 50, as the last assertion
                // checks.
                pvc.SetStepValue(50, 50);
                pvc.Start();
                Dispatcher.Run();
            });
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(20)));

            Assert.Equal(1, completed);
            // After Done the values must end at exactly 100, within 1 to 10 further steps.
            Assert.Equal(100, values[values.Count - 1]);
            Assert.InRange(afterDone, 1, 10);
            for (var i = 1; i < values.Count; i++)
            {
                // Each value must be strictly greater than the one before it, both during easing
                // and after Done.
                Assert.True(values[i] > values[i - 1]);
            }
            // The check covers every value up to and including the one that called Done: with 20
            // values and afterDone 3, it checks the first 17.
            Assert.All(values.GetRange(0, values.Count - afterDone), v => Assert.True(v <= 50));
        }

        [Fact]
        public void OptionRecordsMatchByTheirKeys()
        {
            var rates = new[] { new AudioBitRate { Description = "128kbps", Name = "128" }, new AudioBitRate { Description = "320kbps", Name = "320" } };
            // IndexOf finds index 1 for a record that has only Name 320, so AudioBitRate equality
            // goes by Name and ignores Description.
            Assert.Equal(1, Array.IndexOf(rates, new AudioBitRate { Name = "320" }));
            // These differ only in Name and still compare equal, so OutPutFormat equality does not
            // use Name.
            Assert.Equal(new OutPutFormat { Description = "MP3", Name = "a" }, new OutPutFormat { Description = "MP3", Name = "b" });
            // These differ only in Description and compare equal, so SamplingRate equality goes by
            // Name.
            Assert.Equal(new SamplingRate { Description = "x", Name = "44100" }, new SamplingRate { Description = "y", Name = "44100" });
            // Different ValidFormats do not affect equality, while a different Name on the next
            // line does.
            Assert.Equal(new VideoFormat { Description = "mp4", Name = "MP4" }, new VideoFormat { Description = "mp4", Name = "MP4", ValidFormats = new VideoCodeFormat[0] });
            Assert.NotEqual(new VideoFormat { Description = "mp4", Name = "MP4" }, new VideoFormat { Description = "mp4", Name = "M4V" });
            // Contains uses Equals, so a new ClearnesItem with the same Id and Title is found in
            // the list.
            Assert.Contains(new ClearnesItem { Id = "1", Title = "720P" }, new List<ClearnesItem> { new ClearnesItem { Id = "1", Title = "720P" } });
        }
    }
}
