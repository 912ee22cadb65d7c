// Stand-in for Microcharts (the chart renderer): the chart, its entries and the Forms view that
// holds it, with only the members the app calls. Nothing is drawn; the stand-in phone prints the
// entries.
using System.Collections.Generic;
using SkiaSharp;
using Xamarin.Forms;

namespace Microcharts
{
    public class ChartEntry
    {
        public ChartEntry(float value) => Value = value;
        public float Value { get; }
        public SKColor Color { get; set; }
    }

    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; }
    }

    public class PieChart : Chart
    {
        public float HoleRadius { get; set; }
    }
}

namespace Microcharts.Forms
{
    public class ChartView : View
    {
        public Chart Chart { get; set; }
    }
}
