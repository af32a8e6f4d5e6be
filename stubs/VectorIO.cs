// Stand-in for the suite's vector IO library (QUADATIAVectorIO), which is not available here.
// It holds only the types that ShowStyle and Legend use.
namespace QUADATIAVectorIO
{
    /// <summary>
    /// 几何类型 (the shapefile format's shape type codes)
    /// </summary>
    public enum ShapeType
    {
        Point = 1,
        PolyLine = 3,
        Polygon = 5,
    }
    /// <summary>
    /// 数据格式
    /// </summary>
    public enum CoordFileType
    {
    }
}
