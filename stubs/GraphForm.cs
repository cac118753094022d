// Stand-in for the workstation's GraphForm: a ZedGraph window with one curve, its title and axis
// units, and a Clear button that empties the curve and calls onClear.
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace GeneralCtrls
{
    public class GraphForm : Form
    {
        public delegate void OnClear();
        public OnClear onClear;
        private ZedGraphControl zgc = new ZedGraphControl();
        private PointPairList points = new PointPairList();

        public GraphForm(string title, string xUnit, string yUnit)
        {
            Text = title;
            Size = new Size(600, 400);
            zgc.Dock = DockStyle.Fill;
            zgc.GraphPane.Title.Text = title;
            zgc.GraphPane.XAxis.Title.Text = xUnit;
            zgc.GraphPane.YAxis.Title.Text = yUnit;
            zgc.GraphPane.AddCurve(title, points, Color.Blue, SymbolType.None);
            Button btnClear = new Button { Text = "Clear", Dock = DockStyle.Bottom };
            btnClear.Click += (s, e) =>
            {
                points.Clear();
                zgc.Invalidate();
                if (onClear != null) onClear();
            };
            Controls.Add(zgc);
            Controls.Add(btnClear);
        }

        public int Count
        {
            get { return points.Count; }
        }

        public void AddPoint(double x, double y)
        {
            points.Add(x, y);
            zgc.AxisChange();
            zgc.Invalidate();
        }
    }
}
