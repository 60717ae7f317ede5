/*
 * Checks GridMonitor by rendering it and testing single pixels for LineColor, and by reading its
 * caption, range and title labels by control name. The newest sample is drawn at the grid's right
 * edge, which sits 51 px in from the client width, and each older one a pixel further left.
 */
using System.Drawing;
using System.Windows.Forms;
using Monitors;
using Xunit;

namespace Monitors.Tests {
    public class GridMonitorTests {
	/// <summary>
	/// True when the pixel at x, y of a fresh rendering is exactly LineColor.
	/// </summary>
	static bool Line(GridMonitor grid,int x,int y) {
	    return BarMonitorTests.Paint(grid).GetPixel(x,y).ToArgb()==grid.LineColor.ToArgb();
	}

	[Fact]
	public void SetValueClampsPlacesTheCaptionAndDrawsFromTheRightEdge() {
	    GridMonitor grid=new GridMonitor();
	    grid.LineColor=Color.Red;
	    Control caption=grid.Controls["LblCurValue"];

	    grid.SetValue(-30);
	    Assert.Equal("0",caption.Text);
	    // Caption top tracks the sample: 0 gives 64, 100 gives 8 and 50 gives 36, each 9 px above
	    // that sample's line y checked below (73, 17, 45).
	    Assert.Equal(64,caption.Top);
	    grid.SetValue(150);
	    Assert.Equal("100",caption.Text);
	    Assert.Equal(8,caption.Top);
	    grid.SetValue(50);
	    Assert.Equal("50",caption.Text);
	    Assert.Equal(36,caption.Top);

	    // Newest sample at the grid's right edge (x 160), each older one a pixel further left.
	    Assert.True(Line(grid,160,45));
	    Assert.True(Line(grid,159,17));
	    Assert.True(Line(grid,158,73));
	    Assert.False(Line(grid,161,45));
	}

	[Fact]
	public void NegativeRangeDrawsItsLine() {
	    GridMonitor grid=new GridMonitor();
	    grid.MinValue=-50;
	    grid.SetValue(10);
	    grid.SetValue(-20);
	    grid.SetValue(30);
	    grid.SetValue(40);
	    Assert.True(Line(grid,160,40));
	}

	[Fact]
	public void TwoSamplesDrawTheirSegment() {
	    GridMonitor grid=new GridMonitor();
	    grid.SetValue(10);
	    grid.SetValue(90);
	    Assert.True(Line(grid,160,23));
	}

	[Fact]
	public void ClearValueEmptiesTheHistoryAndRepaints() {
	    GridMonitor grid=new GridMonitor();
	    // Creates the handle first, so the invalidation is actually raised and the Invalidated
	    // count means something.
	    grid.CreateControl();
	    grid.SetValue(50);
	    grid.SetValue(50);
	    Assert.True(Line(grid,160,45));
	    int invalidated=0;
	    grid.Invalidated+=delegate { invalidated++; };

	    grid.ClearValue();
	    Assert.Equal(1,invalidated);
	    Assert.False(Line(grid,160,45));
	    grid.SetValue(50);
	    // After clearing, one sample alone draws nothing at the edge; it took two samples of 50 to
	    // put a line there above.
	    Assert.False(Line(grid,160,45));
	}

	[Fact]
	public void MaxAndMinLabelsShowTheRangeKeptAtLeastOneApart() {
	    GridMonitor grid=new GridMonitor();
	    grid.MaxValue=200;
	    Assert.Equal("200",grid.Controls["LblMaxValue"].Text);
	    grid.MaxValue=-3;
	    // Max is kept at least Min plus one, so -3 with Min 0 shows 1; Min is then kept at most
	    // Max minus one, so 5 shows 0.
	    Assert.Equal("1",grid.Controls["LblMaxValue"].Text);
	    grid.MinValue=5;
	    Assert.Equal("0",grid.Controls["LblMinValue"].Text);
	    grid.MinValue=-20;
	    Assert.Equal("-20",grid.Controls["LblMinValue"].Text);
	}

	[Fact]
	public void TitleIsShownRightAlignedAgainstTheValueColumn() {
	    GridMonitor grid=new GridMonitor();
	    grid.Title="CPU load";
	    Control title=grid.Controls["LblTitle"];
	    Assert.Equal("CPU load",title.Text);
	    Assert.Equal(grid.ClientSize.Width-50-1,title.Right);
	}

	[Fact]
	public void PaintHandlersDrawOnTheGraphicsTheGridPaintedOn() {
	    GridMonitor grid=new GridMonitor();
	    grid.Paint+=delegate(object sender,PaintEventArgs e) {
		e.Graphics.FillRectangle(Brushes.White,0,0,2,2);
	    };
	    Assert.Equal(Color.White.ToArgb(),BarMonitorTests.Paint(grid).GetPixel(0,0).ToArgb());
	}

	[Fact]
	public void ResizeKeepsTheMinimumAndTheGridFollows() {
	    GridMonitor grid=new GridMonitor();
	    grid.ClientSize=new Size(100,50);
	    // Asking for less than the minimum snaps both dimensions up to 211 by 92.
	    Assert.Equal(new Size(211,92),grid.ClientSize);

	    grid.ClientSize=new Size(400,200);
	    Assert.Equal(new Size(400,200),grid.ClientSize);
	    Assert.Equal(350,grid.Controls["LblCurValue"].Left);
	    Assert.Equal(172,grid.Controls["LblMinValue"].Top);
	    Assert.Equal(349,grid.Controls["LblTitle"].Right);
	    // The history holds one sample a grid column: 200 samples reach 199 px left of the edge.
	    for (int i=0;i<200;i++) {
		grid.SetValue(50);
	    }
	    // With width 400 the right edge is 400 - 51 = 349, the same x as the title's right.
	    Assert.True(Line(grid,349-199,99));
	}
    }
}
