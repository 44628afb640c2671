/*
 * An adorner for a Line that hosts one transparent child Line showing a west–east resize cursor.
 * The child lives in a VisualCollection, and the GetVisualChild and VisualChildrenCount overrides
 * expose it to WPF so that it takes part in rendering and hit testing.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    public class THorizontalAdorner : Adorner
    {
        VisualCollection visualCollection;
        public THorizontalAdorner(Line adorned)
            : base(adorned)
        {
            visualCollection = new VisualCollection(this);
            visualCollection.Add(new Line()
            {
                Stroke = Brushes.Transparent,
                Cursor = Cursors.SizeWE
            });
        }

        /// <summary>
        /// The offered size is returned as is, and the child is not given a layout position here.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return visualCollection[index];
        }

        protected override int VisualChildrenCount
        {
            get { return visualCollection.Count; }
        }
    }
}
