using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace QUADATIA.GIS.Component
{
    /// <summary>
    /// 图层符号
    /// </summary>
    public class XSign
    {
        /// <summary>
        /// 点符号字体
        /// </summary>
        public string SymbolFile = "宋体";
        /// <summary>
        /// 点符号字符编码
        /// </summary>
        public int SymbolIndex = '●';
        /// <summary>
        /// 点符号大小
        /// </summary>
        public Byte SymbolSize = 10;
        /// <summary>
        /// 点符号颜色
        /// </summary>
        public Color SymbolColor = Color.Black;
        /// <summary>
        /// 线颜色
        /// </summary>
        public Color LineColor = Color.Black;
        /// <summary>
        /// 线宽
        /// </summary>
        public float LineWidth = 1;
        /// <summary>
        /// 线型
        /// </summary>
        public DashStyle LineStyle = DashStyle.Solid;
        /// <summary>
        /// 面边界线颜色
        /// </summary>
        public Color AraeOutLineColor = Color.Black;
        /// <summary>
        /// 面边界线线型
        /// </summary>
        public DashStyle AreaOutLineStyle = DashStyle.Solid;
        /// <summary>
        /// 面边界线宽
        /// </summary>
        public float AreaOutLineWidth = 1;
        /// <summary>
        /// 面填充颜色
        /// </summary>
        public Color AreaFillColor = Color.Black;
    }
}
