/*
 * Checks BarMonitor by setting values, then reading its caption label and sampling pixels from an
 * off-screen rendering. Paint is shared with the grid tests. Rows turns a rendering into one
 * string per bar, so a whole bar is checked in one comparison.
 */
using System.Drawing;
using System.Windows.Forms;
using Monitors;
using Xunit;

// Windows Forms controls under Mono are not made to be used from several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization=true)]

namespace Monitors.Tests {
    public class BarMonitorTests {
	/// <summary>
	/// Renders the control at its current size with DrawToBitmap, so tests can read pixels without
	/// showing a form.
	/// </summary>
	internal static Bitmap Paint(Control control) {
	    Bitmap bitmap=new Bitmap(control.Width,control.Height);
	    control.DrawToBitmap(bitmap,new Rectangle(0,0,control.Width,control.Height));
	    return bitmap;
	}

	/// <summary>
	/// One character a cell row, top first: '#' lit in BarColor, '-' the BackBarColor hatch.
	/// </summary>
	static string Rows(BarMonitor bar) {
	    Bitmap bitmap=Paint(bar);
	    // Cells start 5 px from the top and repeat every 3 px down to the caption label, so 30
	    // more px of height gives ten more rows.
	    int maxrow=(bar.ClientSize.Height-5-bar.Controls["LblCurValue"].Height)/3;
	    string rows="";
	    for (int i=0;i<maxrow;i++) {
		int y=5+3*i;
		if (bitmap.GetPixel(10,y).ToArgb()==bar.BarColor.ToArgb()) {
		    rows+="#";
		} else if (bitmap.GetPixel(10,y).ToArgb()==bar.BackBarColor.ToArgb() || bitmap.GetPixel(11,y).ToArgb()==bar.BackBarColor.ToArgb()) {
		    rows+="-";
		} else {
		    rows+="?";
		}
	    }
	    return rows;
	}

	[Fact]
	public void SetValueClampsShowsTheValueAndLightsRowsFromTheBottom() {
	    BarMonitor bar=new BarMonitor();
	    bar.BarColor=Color.Red;
	    bar.BackBarColor=Color.Blue;
	    Control caption=bar.Controls["LblCurValue"];

	    bar.SetValue(30);
	    Assert.Equal("30",caption.Text);
	    // 30 in the default range of 0 to 100 lights the bottom three of ten rows.
	    Assert.Equal("-------###",Rows(bar));

	    bar.SetValue(150);
	    Assert.Equal("100",caption.Text);
	    Assert.Equal("##########",Rows(bar));

	    bar.SetValue(-20);
	    Assert.Equal("0",caption.Text);
	    Assert.Equal("----------",Rows(bar));
	}

	[Fact]
	public void SetValueWithTextShowsTheTextEvenWhenTheValueIsUnchanged() {
	    BarMonitor bar=new BarMonitor();
	    Control caption=bar.Controls["LblCurValue"];
	    bar.SetValue(40,"forty");
	    Assert.Equal("forty",caption.Text);
	    bar.SetValue(40,"still forty");
	    Assert.Equal("still forty",caption.Text);
	}

	[Fact]
	public void MaxAndMinStayAtLeastOneApart() {
	    BarMonitor bar=new BarMonitor();
	    bar.MaxValue=-5;
	    // Max is kept at least Min plus one, so -5 with Min 0 becomes 1; Min is then kept at most
	    // Max minus one, so 3 becomes 0.
	    Assert.Equal(1f,bar.MaxValue);
	    bar.MinValue=3;
	    Assert.Equal(0f,bar.MinValue);
	}

	[Fact]
	public void PaintHandlersDrawOnTheGraphicsTheMeterPaintedOn() {
	    BarMonitor bar=new BarMonitor();
	    bar.Paint+=delegate(object sender,PaintEventArgs e) {
		e.Graphics.FillRectangle(Brushes.White,0,0,2,2);
	    };
	    Assert.Equal(Color.White.ToArgb(),Paint(bar).GetPixel(0,0).ToArgb());
	}

	[Fact]
	public void ResizeKeepsTheWidthAndAtLeastTheMinimumHeight() {
	    BarMonitor bar=new BarMonitor();
	    int minheight=bar.ClientSize.Height;
	    bar.ClientSize=new Size(200,10);
	    // Width snaps back to 57 whatever is asked, and height never drops below the starting
	    // client height.
	    Assert.Equal(new Size(57,minheight),bar.ClientSize);

	    bar.ClientSize=new Size(10,minheight+30);
	    Assert.Equal(new Size(57,minheight+30),bar.ClientSize);
	    bar.SetValue(100);
	    Assert.Equal(new string('#',20),Rows(bar));
	}
    }
}
