using System;
using System.Globalization;
using System.Windows.Forms;
using Monitors;
namespace Example {
    /// <summary>
    /// Hosts a BarMonitor and a GridMonitor on one form and feeds them the numbers given on the
    /// command line, one per timer tick.
    /// </summary>
    static class Program {
	[STAThread]
	static void Main(string[] args) {
	    Form form=new Form();
	    form.Text="Monitors";
	    BarMonitor bar=new BarMonitor();
	    bar.Left=10;
	    bar.Top=10;
	    bar.Height=120;
	    GridMonitor grid=new GridMonitor();
	    grid.Title="Example";
	    grid.Left=bar.Right+10;
	    grid.Top=10;
	    grid.Size=new System.Drawing.Size(300,120);
	    form.Controls.Add(bar);
	    form.Controls.Add(grid);
	    form.ClientSize=new System.Drawing.Size(grid.Right+10,bar.Bottom+10);

	    int next=0;
	    Timer timer=new Timer();
	    timer.Interval=500;
	    timer.Tick+=delegate {
		if (next>=args.Length) {
		    timer.Stop();
		    return;
		}
		float value=float.Parse(args[next++],CultureInfo.InvariantCulture);
		bar.SetValue(value);
		grid.SetValue(value);
	    };
	    timer.Start();
	    Application.Run(form);
	}
    }
}
