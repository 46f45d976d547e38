using System;
using ZedGraph;

namespace DorveRix
{
    public partial class CCRGraph
    {
        //The tool tip of a point: its curve, date and time, and reading
        private string MyPointValueHandler(ZedGraphControl control, GraphPane pane, CurveItem curve, int iPt)
        {
            PointPair point = curve[iPt];
            return curve.Label.Text + "\n" + XDate.XLDateToDateTime(point.X).ToString(Constants.DATE_AND_TIME_FORMAT)
                + "\n" + point.Y.ToString("0.00") + " C";
        }
    }
}
