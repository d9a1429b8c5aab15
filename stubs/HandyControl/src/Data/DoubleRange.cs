// Stand-in for HandyControl.Data.DoubleRange: the start/end pair a RangeSlider reports in its
// ValueChanged event.
namespace HandyControl.Data
{
    public struct DoubleRange
    {
        public DoubleRange(double start, double end)
        {
            Start = start;
            End = end;
        }

        public double Start { get; set; }

        public double End { get; set; }
    }
}
