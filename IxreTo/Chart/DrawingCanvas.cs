/*
 * Canvas that keeps drawn visuals in its own list instead of Children. Overriding
 * VisualChildrenCount and GetVisualChild makes WPF render and hit-test exactly that list.
 * AddVisual and DeleteVisual keep the list, the visual tree and the logical tree in step.
 * GetVisuals returns the drawn visuals that overlap a geometry.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxreTo.Chart
{
    /// <summary>
    /// 用 DrawingVisual 画图的画布
    /// </summary>
    public class DrawingCanvas : Canvas
    {
        /// <summary>
        /// The visual children come only from this list, so elements placed in Children are not
        /// enumerated for rendering.
        /// </summary>
        private readonly List<Visual> visuals = new List<Visual>();
        /// <summary>
        /// One list is reused: each GetVisuals call clears it, so callers must copy it if they keep
        /// the result.
        /// </summary>
        private readonly List<DrawingVisual> hits = new List<DrawingVisual>();

        public DrawingCanvas()
        {
            //透明背景:空白处也能收到鼠标(画线、十字线)
            Background = Brushes.Transparent;
        }

        protected override int VisualChildrenCount
        {
            get { return visuals.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }

        public void AddVisual(Visual visual)
        {
            // Null and repeated visuals are ignored, so a visual enters the tree at most once.
            if (visual == null || visuals.Contains(visual))
            {
                return;
            }
            visuals.Add(visual);
            AddVisualChild(visual);
            AddLogicalChild(visual);
        }

        public void DeleteVisual(Visual visual)
        {
            // A visual that is not in the list is left alone, with no tree change.
            if (visual == null || !visuals.Remove(visual))
            {
                return;
            }
            RemoveVisualChild(visual);
            RemoveLogicalChild(visual);
        }

        /// <summary>
        /// 与区域相交的 DrawingVisual
        /// </summary>
        public List<DrawingVisual> GetVisuals(Geometry region)
        {
            hits.Clear();
            VisualTreeHelper.HitTest(this, null, HitTestCallback, new GeometryHitTestParameters(region));
            return hits;
        }

        private HitTestResultBehavior HitTestCallback(HitTestResult result)
        {
            var geometryResult = result as GeometryHitTestResult;
            var visual = result.VisualHit as DrawingVisual;
            // IntersectionDetail.Empty means the geometry does not actually overlap the visual.
            if (visual != null && geometryResult != null && geometryResult.IntersectionDetail != IntersectionDetail.Empty)
            {
                hits.Add(visual);
            }
            // Continue lets the hit test keep going, so every overlapping visual is collected, not
            // only the topmost.
            return HitTestResultBehavior.Continue;
        }
    }
}
