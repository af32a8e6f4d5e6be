using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using QUADATIA.GIS.Component;
using QUADATIAVectorIO;

// Draws the legend of a point, a line and an area layer and saves it as PNG to the path given.
class Program
{
    static void Main(string[] args)
    {
        ShowStyle school = new ShowStyle(MyDateStyle.VectorDate) { LayerName = "学校", ShapeType = ShapeType.Point };
        school.Sign.SymbolColor = Color.Blue;
        ShowStyle road = new ShowStyle(MyDateStyle.VectorDate) { LayerName = "道路", ShapeType = ShapeType.PolyLine };
        road.Sign.LineColor = Color.Red;
        road.Sign.LineWidth = 2;
        road.Sign.LineStyle = DashStyle.Dash;
        ShowStyle lake = new ShowStyle(MyDateStyle.VectorDate) { LayerName = "湖泊", ShapeType = ShapeType.Polygon };
        lake.Sign.AraeOutLineColor = Color.DarkBlue;
        lake.Sign.AreaFillColor = Color.LightBlue;
        List<ShowStyle> styles = new List<ShowStyle> { school, road, lake };
        new Legend(styles, 10000).Draw_Legend().Save(args[0], ImageFormat.Png);
    }
}
