/*
 * Paints a canvas background with a tiled grid. The constructor builds one tile of minor-cell
 * outlines plus a darker major-cell border, and the two methods swap the background between that
 * brush and none.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DorbeNex
{
  public class GridCanvas : Canvas
  {
    /// <summary>
    /// Built once in the constructor and kept so ShowGridLines can restore it after HideGridLines
    /// clears the background.
    /// </summary>
    private DrawingBrush ViewPortGrid;

    public void HideGridLines()
    {
      this.Background = null;
    }

    public void ShowGridLines()
    {
      this.Background = ViewPortGrid;
    }

    public GridCanvas(int MajorGridLineSize, int MinorGridLineSize)
    {
      ViewPortGrid = new DrawingBrush();
      // Absolute units make each tile exactly MajorGridLineSize pixels square, repeated across the
      // canvas.
      ViewPortGrid.Viewport = new Rect(0, 0, MajorGridLineSize, MajorGridLineSize);
      ViewPortGrid.ViewportUnits = BrushMappingMode.Absolute;
      ViewPortGrid.TileMode = TileMode.Tile;

      DrawingGroup dg = new DrawingGroup();

      // Integer division happens before conversion to double. For example, 100 and 10 give 10
      // cells per side, while 100 and 30 give 3, covering 90 of 100 pixels. A minor size of zero
      // throws.
      double LinesPerBlock = MajorGridLineSize / MinorGridLineSize;
      for (int i = 0; i <= LinesPerBlock - 1; i++)
      {
        for (int j = 0; j <= LinesPerBlock - 1; j++)
        {
          GeometryDrawing Gd = new GeometryDrawing();

          RectangleGeometry SmallBlock = new RectangleGeometry();
          SmallBlock.Rect = new Rect(i * MinorGridLineSize, j * MinorGridLineSize, MinorGridLineSize, MinorGridLineSize);

          RectangleGeometry SmallHole = new RectangleGeometry();
          // Excluding this inset rectangle leaves a 0.5-pixel outline inside each cell. With a
          // minor size of 10, the hole is 9 by 9 at offset 0.5.
          SmallHole.Rect = new Rect((i * MinorGridLineSize + 0.5), (j * MinorGridLineSize + 0.5), (MinorGridLineSize - 1), (MinorGridLineSize - 1));

          CombinedGeometry combine = new CombinedGeometry();
          combine.GeometryCombineMode = GeometryCombineMode.Exclude;
          combine.Geometry1 = SmallBlock;
          combine.Geometry2 = SmallHole;

          string minorLineColor = "#dee9f5";
          ColorConverter converter = new ColorConverter();
          Color myColor = (Color)converter.ConvertFrom(minorLineColor);
          Gd.Brush = new SolidColorBrush(myColor);
          Gd.Geometry = combine;
          dg.Children.Add(Gd);
        }
      }

      GeometryDrawing GdHighlight = new GeometryDrawing();

      RectangleGeometry Block = new RectangleGeometry();
      Block.Rect = new Rect(0, 0, MajorGridLineSize, MajorGridLineSize);

      RectangleGeometry Hole = new RectangleGeometry();
      // The 0.25 inset makes the major border's band thinner than the minor outlines. It is added
      // last, so it draws over the cells.
      Hole.Rect = new Rect(0.25, 0.25, MajorGridLineSize - 0.5, MajorGridLineSize - 0.5);

      CombinedGeometry combineHighlight = new CombinedGeometry();
      combineHighlight.GeometryCombineMode = GeometryCombineMode.Exclude;
      combineHighlight.Geometry1 = Block;
      combineHighlight.Geometry2 = Hole;

      string strHighlight = "#4067a2";
      ColorConverter ColorConverterHighlight = new ColorConverter();
      Color myColorHighlight = (Color)ColorConverterHighlight.ConvertFrom(strHighlight);
      GdHighlight.Brush = new SolidColorBrush(myColorHighlight);
      GdHighlight.Geometry = combineHighlight;
      dg.Children.Add(GdHighlight);

      ViewPortGrid.Drawing = dg;
      this.Background = ViewPortGrid;
    }
  }
}
