/*
 * Checks that only vector styles get a Sign, an empty field list and Selectable, and that the copy
 * constructor keeps the data type and name. The copy shares the same Sign and FieldNames objects
 * instead of cloning them.
 */
using QUADATIA.GIS.Component;
using Xunit;

public class ShowStyleTests
{
    [Fact]
    public void VectorStyleHasSymbolAndFieldsRasterStyleHasNeither()
    {
        ShowStyle vector = new ShowStyle(MyDateStyle.VectorDate);
        ShowStyle raster = new ShowStyle(MyDateStyle.GridImageDate);

        Assert.NotNull(vector.Sign);
        Assert.Empty(vector.FieldNames);
        Assert.True(vector.Selectable);
        Assert.Null(raster.Sign);
        Assert.Null(raster.FieldNames);
        Assert.False(raster.Selectable);
    }

    [Fact]
    public void CopyKeepsDataTypeAndSharesSymbolAndFields()
    {
        ShowStyle raster = new ShowStyle(MyDateStyle.GridImageDate) { LayerName = "影像" };
        ShowStyle vector = new ShowStyle(MyDateStyle.VectorDate);

        ShowStyle rasterCopy = new ShowStyle(raster);
        ShowStyle vectorCopy = new ShowStyle(vector);

        Assert.Equal(MyDateStyle.GridImageDate, rasterCopy.DateStyle);
        Assert.Equal("影像", rasterCopy.LayerName);
        Assert.False(rasterCopy.Selectable);
        // Assert.Same checks identity, so a change to the copy's Sign also shows in the original.
        Assert.Same(vector.Sign, vectorCopy.Sign);
        Assert.Same(vector.FieldNames, vectorCopy.FieldNames);
    }
}
