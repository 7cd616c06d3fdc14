/*
 * Draws a border round the whole grid with a one-unit pen in LineBrush. It adds a line at the
 * start of every row and every column except the first, placed by each definition's Offset from
 * the last layout.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 画出行列分隔线的 Grid。
    /// </summary>
    public class CustomLineGrid : Grid
    {
        public static readonly DependencyProperty LineBrushProperty =
            DependencyProperty.Register("LineBrush", typeof(Brush), typeof(CustomLineGrid),
                                        new FrameworkPropertyMetadata(Brushes.LightGray, FrameworkPropertyMetadataOptions.AffectsRender));

        public Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            // The base paints the Background first, and all these lines lie under the child
            // elements, which are drawn above OnRender content.
            base.OnRender(dc);
            var pen = new Pen(LineBrush, 1);
            double width = ActualWidth, height = ActualHeight;
            dc.DrawRectangle(null, pen, new Rect(0, 0, width, height));
            // Row Offsets of 0, 30 and 160 give lines at 30 and 160. The first is skipped because
            // it lies on the border.
            foreach (var row in RowDefinitions.Skip(1))
            {
                dc.DrawLine(pen, new Point(0, row.Offset), new Point(width, row.Offset));
            }
            foreach (var column in ColumnDefinitions.Skip(1))
            {
                dc.DrawLine(pen, new Point(column.Offset, 0), new Point(column.Offset, height));
            }
        }
    }
}
