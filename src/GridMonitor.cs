/*
 * Plots a scrolling line chart of recent readings on a grid, with the range bounds labelled on the
 * left, the latest reading labelled on the right at the height it is drawn, and a title above.
 * SetValue clamps each reading, pushes it onto the front of _HisValue and advances Offset, the
 * phase of the vertical grid lines, so trace and grid both move left one pixel per sample.
 * OnSizeChanged enforces a minimum size, derives the grid area as the client area minus 50 px
 * label columns and 18 px label rows, and resizes _HisValue to one slot per grid pixel column.
 * OnPaint draws the grid at an 11 px pitch and joins consecutive stored samples from the right
 * edge leftward.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace Monitors {

    public class GridMonitor:UserControl {



	#region Constants
	/// <summary>
	/// Grid lines are drawn every 11 px, a 10 px cell plus the line itself.
	/// </summary>
	private const int _C_CellWidth=10;
	private const int _C_CellHeight=10;
	private const int _C_MinCellRow=5;
	private const int _C_MinCellCol=10;
	/// <summary>
	/// Label strip sizes: the grid is inset by _C_LblWidth on both sides and _C_LblHeight above and
	/// below.
	/// </summary>
	private const int _C_LblWidth=50;
	private const int _C_LblHeight=18;
	#endregion

	#region Public Properties
	[System.ComponentModel.DefaultValue(100.0f)]
	[System.ComponentModel.Description("最大值")]
	[System.ComponentModel.Category("Value")]
	public float MaxValue {
	    get {
		return _MaxValue;
	    }
	    // Keeps MaxValue above MinValue (with MinValue 0, assigning 0 stores 1) and updates the
	    // left-hand max label; stored history is drawn against the new bounds at the next paint,
	    // since OnPaint maps samples with the current range.
	    set {
		if (value <= _MinValue) {
		    _MaxValue=_MinValue+1;
		} else {
		    _MaxValue=value;
		}
		LblMaxValue.Text=_MaxValue.ToString();
		this.Invalidate();
	    }
	}

	[System.ComponentModel.Description("最小值")]
	[System.ComponentModel.Category("Value")]
	[System.ComponentModel.DefaultValue(0.0f)]
	public float MinValue {
	    get {
		return _MinValue;
	    }
	    // Mirror of MaxValue, updating the min label; with MaxValue 100, assigning 100 stores 99.
	    set {
		if (value >= _MaxValue) {
		    _MinValue=_MaxValue-1;
		} else {
		    _MinValue=value;
		}
		LblMinValue.Text=_MinValue.ToString();
		this.Invalidate();
	    }
	}

	[System.ComponentModel.DefaultValue("Monitor Title")]
	[System.ComponentModel.Category("Appearance")]
	[System.ComponentModel.Description("显示在监控器上标题")]
	public string Title {
	    get {
		return _Title;
	    }
	    // Right-aligns the title so its right edge sits one pixel left of the current-value label
	    // column; a wider title therefore grows leftward.
	    set {
		_Title=value;
		LblTitle.Text=value;
		LblTitle.Width=LblTitle.PreferredSize.Width;
		LblTitle.Left=this.ClientSize.Width-_C_LblWidth-LblTitle.Width-1;
		LblTitle.Top=0;
		this.Invalidate();
	    }
	}

	[System.ComponentModel.DefaultValue(typeof(Color),"Green")]
	[System.ComponentModel.Description("网格线的颜色")]
	[System.ComponentModel.Category("Appearance")]
	public Color GridColor {
	    set {
		_GridColor=value;
		this.Invalidate();
	    }
	    get {
		return _GridColor;
	    }
	}

	[System.ComponentModel.Description("监控线的颜色")]
	[System.ComponentModel.Category("Appearance")]
	[System.ComponentModel.DefaultValue(typeof(Color),"Chartreuse")]
	public Color LineColor {
	    get {
		return _LineColor;
	    }
	    set {
		_LineColor=value;
		this.Invalidate();
	    }
	}

	[System.ComponentModel.Description("双重缓冲")]
	[System.ComponentModel.DefaultValue(typeof(bool),"true")]
	[System.ComponentModel.Category("Appearance")]
	protected override bool DoubleBuffered {
	    // Passes straight through to the base control.
	    get {
		return base.DoubleBuffered;
	    }
	    set {
		base.DoubleBuffered=value;
	    }
	}
	#endregion

	#region Private Members
	private float _MaxValue=100.0f;
	private float _MinValue;
	private float _CurValue;
	/// <summary>
	/// Starts at 111 to match the initial grid width; OnSizeChanged resizes it to the grid width. NaN
	/// marks an empty slot.
	/// </summary>
	private float[] _HisValue=new float[111];
	private string _Title="Monitor Title";
	private Color _LineColor=Color.Chartreuse;
	private Color _GridColor=Color.Green;
	private int _GridWidth;
	private int _GridHeight;
	/// <summary>
	/// Horizontal phase of the vertical grid lines in pixels. SetValue counts it down 10, 9, ..., 0
	/// and back to 10, eleven steps matching the 11 px line pitch, so the lines shift left with the
	/// trace.
	/// </summary>
	private int Offset=5;
	#endregion

	#region Construct the Monitor
	public GridMonitor() {
	    InitializeComponent();
	    InitializeLayout();
	    // Marks every slot empty; OnPaint stops counting history at the first NaN entry.
	    for (int i=0;i<_GridWidth;i++) {
		_HisValue[i]=float.NaN;
	    }
	}
	#endregion

        private void InitializeLayout() {
	    this.SuspendLayout();

	    LblTitle.Name="LblTitle";
	    LblTitle.Text=_Title;
	    LblTitle.AutoSize=false;
	    LblTitle.RightToLeft=RightToLeft.Yes;
	    LblTitle.TextAlign=ContentAlignment.MiddleRight;
	    LblTitle.Top=0;
	    LblTitle.Width=LblTitle.PreferredSize.Width;
	    LblTitle.Height=_C_LblHeight;

	    LblMaxValue.Name="LblMaxValue";
	    LblMaxValue.Text=_MaxValue.ToString();
	    LblMaxValue.AutoSize=false;
	    LblMaxValue.TextAlign=ContentAlignment.MiddleRight;
	    LblMaxValue.Left=0;
	    LblMaxValue.Width=_C_LblWidth;
	    LblMaxValue.Height=_C_LblHeight;

	    LblMinValue.Name="LblMinValue";
	    LblMinValue.Text=_MinValue.ToString();
	    LblMinValue.AutoSize=false;
	    LblMinValue.TextAlign=ContentAlignment.MiddleRight;
	    LblMinValue.Left=0;
	    LblMinValue.Width=_C_LblWidth;
	    LblMinValue.Height=_C_LblHeight;

	    LblCurValue.Name="LblCurValue";
	    LblCurValue.Text=_CurValue.ToString();
	    LblCurValue.AutoSize=false;
	    LblCurValue.TextAlign=ContentAlignment.MiddleLeft;
	    LblCurValue.Width=_C_LblWidth;
	    LblCurValue.Height=_C_LblHeight;

	    this.Name="GridMonitor";
            this.Font=new Font("Tahoma",12.0f,FontStyle.Regular,GraphicsUnit.Pixel);
	    this.BackColor=Color.Black;
	    this.ForeColor=Color.White;
	    this.Controls.Add(LblCurValue);
	    this.Controls.Add(LblMinValue);
	    this.Controls.Add(LblMaxValue);
	    this.Controls.Add(LblTitle);
	    // An initial grid of 111 by 56 px gives a 211 by 92 client area, the same minimum that
	    // OnSizeChanged enforces.
	    _GridWidth=111;
	    _GridHeight=56;
	    int width=_C_LblWidth+_GridWidth+_C_LblWidth;
	    int height=_C_LblHeight+_GridHeight+_C_LblHeight;
	    this.ClientSize=new System.Drawing.Size(width,height);
	    LblTitle.Left=this.ClientSize.Width-_C_LblWidth-LblTitle.Width-1;
	    // Label tops sit 9 px above the grid lines they mark so each 18 px label is centred on its
	    // line: top line y 18 gets top 9; bottom line y 73 (92 - 18 - 1) gets 64.
	    LblMaxValue.Top=9;
	    LblMinValue.Top=this.ClientSize.Height-_C_LblHeight-1-9;

	    // Centres the current-value label on the trace's y. At start, value 0 with range 0 to 100
	    // gives 18 + 56 - 1 - 9 = 64, level with the min label.
	    float cury=_C_LblHeight+_GridHeight*(1-(_CurValue-_MinValue)/(_MaxValue-_MinValue))-1-9;
	    LblCurValue.Top=(int)Math.Ceiling(cury);
	    
	    LblCurValue.Left=this.ClientSize.Width-_C_LblWidth;
	    this.ResumeLayout(false);
	    this.PerformLayout();
	}

	#region OnSizeChanged
	protected override void OnSizeChanged(EventArgs e) {
	    this.SuspendLayout();
	    base.OnSizeChanged(e);
	    int width,height;
	    // 211 = 50 + 111 + 50 and 92 = 18 + 56 + 18.
	    int minwidth=211;
	    int minheight=2*_C_LblHeight+56;
	    if (this.ClientSize.Width<minwidth) {
		width=minwidth;
	    } else {
		width=this.ClientSize.Width;
	    }
	    if (this.ClientSize.Height<minheight) {
		height=minheight;
	    } else {
		height=this.ClientSize.Height;
	    }
	    
	    this.ClientSize=new System.Drawing.Size(width,height);

	    // Grid area after subtracting the label strips; a 300 by 150 client area gives a 200 by
	    // 114 grid.
	    _GridWidth=this.ClientSize.Width-2*_C_LblWidth;
	    _GridHeight=this.ClientSize.Height-2*_C_LblHeight;
	    LblMinValue.Top=this.ClientSize.Height-_C_LblHeight-1-9;

	    float cury=_C_LblHeight+_GridHeight*(1-(_CurValue-_MinValue)/(_MaxValue-_MinValue))-1-9;
	    LblCurValue.Top=(int)Math.Ceiling(cury);
	    
	    LblCurValue.Left=this.ClientSize.Width-_C_LblWidth;
	    LblTitle.Left=this.ClientSize.Width-_C_LblWidth-LblTitle.Width-1;
	    int OldHisValueLength=_HisValue.Length;
	    // One history slot per pixel column of the grid. Shrinking drops the oldest samples at the
	    // end; growing appends slots that the loop below marks empty.
	    Array.Resize(ref _HisValue,_GridWidth);
	    if (OldHisValueLength<_GridWidth) {
		for (int i=OldHisValueLength;i<_HisValue.Length;i++) {
		    _HisValue[i]=float.NaN;
		}
	    }
	    this.ResumeLayout(false);
	    this.PerformLayout();
	    this.Invalidate();
	}
	#endregion

	#region OnPaint
	protected override void OnPaint(PaintEventArgs pea) {
	    System.Drawing.Graphics g=pea.Graphics;
	    this.SuspendLayout();


	    // Brings Offset into 0..10 before it is used as a pixel shift.
	    while (Offset>_C_CellWidth) {
		Offset-=_C_CellWidth;
	    }
	    if (Offset<0) {
		Offset=0;
	    }

	    try {
		Pen GridPen=new Pen(_GridColor,0.0f);

		//横向
		int Row=(_GridHeight-1)/11+1;
		// For the initial grid, (56 - 1) / 11 + 1 = 6 lines at y 18, 29, ..., 73; the check skips
		// any line past the bottom edge of the grid.
		for (int i=0;i<Row;i++) {
		    int y=_C_LblHeight+11*i;
		    if (y<=this.ClientSize.Height-_C_LblHeight-1) {
			g.DrawLine(GridPen,_C_LblWidth,y,ClientSize.Width-_C_LblWidth-1,y);
		    }
		}

		//纵向
		int Col=(_GridWidth-1)/11+1;
		// A 111 px grid gives 11 candidate lines starting at x 50 + Offset; with Offset 5 they run
		// 55 to 165, and 165 is dropped because it lies past x 160, the right grid edge.
		for (int i=0;i<Col;i++) {
		    int x=Offset+_C_LblWidth+11*i;
		    if (x<=this.ClientSize.Width-_C_LblWidth-1) {
			g.DrawLine(GridPen,x,_C_LblHeight,x,ClientSize.Height-_C_LblHeight-1);
		    }
		}

		#region 画历史数据
		// Counts samples from the newest until the first empty (NaN) slot.
		int HisValueCount=0;
		for (int i=0;i<_HisValue.Length;i++) {
		    if (!float.IsNaN(_HisValue[i])) {
			HisValueCount++;
		    } else {
			break;
		    }
		}
		// Draws once two samples make a segment.
		if (HisValueCount>1) {
		    Pen LinePen=new Pen(_LineColor,0.0f);
		    for (int i=0;i<HisValueCount-1;i++) {
			// Sample i is drawn i pixels left of the right grid edge, so the newest sample sits at
			// x Width - 51 and older ones trail left.
			int x1=ClientSize.Width-_C_LblWidth-1-i;
			int x2=ClientSize.Width-_C_LblWidth-1-(i+1);
			// Maps a value to y: the maximum lands on 17 and the minimum on 73 for the initial
			// grid. Example: range 0 to 100, grid height 56, value 50 gives 18 + 28 - 1 = 45.
			float cury=_C_LblHeight+_GridHeight*(1-((_HisValue[i]-_MinValue)/(_MaxValue-_MinValue)))-1;
			int y1=(int)Math.Ceiling(cury);
			cury=_C_LblHeight+_GridHeight*(1-((_HisValue[i+1]-_MinValue)/(_MaxValue-_MinValue)))-1;
			int y2=(int)Math.Ceiling(cury);
			g.DrawLine(LinePen,x1,y1,x2,y2);
		    }
		    LinePen.Dispose();
		}
		#endregion

		GridPen.Dispose();
		this.ResumeLayout();
		this.PerformLayout();
	    } catch (Exception e) {
		throw e;
	    }
	    base.OnPaint(pea);
	}
	#endregion
	/// <summary>
	/// Marks every slot empty so the trace starts over from the right edge; Offset and the
	/// current-value label keep their state.
	/// </summary>
	public void ClearValue() {
	    for (int i=0;i<_HisValue.Length;i++) {
		_HisValue[i]=float.NaN;
	    }
	    this.Invalidate();
	}

	/// <summary>
	/// Shifts every sample one slot toward the end, dropping the last one, and stores the new
	/// sample at index 0, so index 0 is always the newest.
	/// </summary>
	private void PushValue(ref float[] HisValue,float data) {
	    for (int i=HisValue.Length-1;i>0;i--) {
		HisValue[i]=HisValue[i-1];
	    }
	    HisValue[0]=data;
	}

	/// <summary>
	/// Clamps the reading, moves the current-value label to the trace's height (the paint formula,
	/// 9 px higher), stores the clamped value in history and steps the grid phase before
	/// repainting. Each call adds exactly one sample, so the chart advances per call, not per unit
	/// of time.
	/// </summary>
	public void SetValue(float data) {
	    if (data<_MinValue) {
		_CurValue=_MinValue;
	    } else if (data>_MaxValue) {
		_CurValue=_MaxValue;
	    } else {
		_CurValue=data;
	    }
	    LblCurValue.Text=_CurValue.ToString();
	    
	    float cury=_C_LblHeight+_GridHeight*(1-(_CurValue-_MinValue)/(_MaxValue-_MinValue))-1-9;
	    LblCurValue.Top=(int)Math.Ceiling(cury);
	    
	    PushValue(ref _HisValue,_CurValue);

	    if (Offset>0) {
		Offset--;
	    } else {
		Offset=_C_CellWidth;
	    }
	    this.Invalidate();
	}

	public override string ToString() {
	    return this.Name;
	}

	#region Components
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components=null;
	private System.Windows.Forms.Label LblTitle;
	private System.Windows.Forms.Label LblMaxValue;
	private System.Windows.Forms.Label LblMinValue;
	private System.Windows.Forms.Label LblCurValue;

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing) {
	    if(disposing && (components != null)) {
		components.Dispose();
	    }
	    base.Dispose( disposing );
	}

	private void InitializeComponent() {
	    this.LblTitle=new System.Windows.Forms.Label();
	    this.LblMaxValue=new System.Windows.Forms.Label();
	    this.LblMinValue=new System.Windows.Forms.Label();
	    this.LblCurValue=new System.Windows.Forms.Label();
	    this.SuspendLayout();
	    // 
	    // LblTitle
	    // 
	    this.LblTitle.Location=new System.Drawing.Point(0,0);
	    this.LblTitle.Name="LblTitle";
	    this.LblTitle.Size=new System.Drawing.Size(100,23);
	    this.LblTitle.TabIndex=0;
	    // 
	    // LblMaxValue
	    // 
	    this.LblMaxValue.Location=new System.Drawing.Point(0,0);
	    this.LblMaxValue.Name="LblMaxValue";
	    this.LblMaxValue.Size=new System.Drawing.Size(100,23);
	    this.LblMaxValue.TabIndex=0;
	    // 
	    // LblMinValue
	    // 
	    this.LblMinValue.Location=new System.Drawing.Point(0,0);
	    this.LblMinValue.Name="LblMinValue";
	    this.LblMinValue.Size=new System.Drawing.Size(100,23);
	    this.LblMinValue.TabIndex=0;
	    // 
	    // LblCurValue
	    // 
	    this.LblCurValue.Location=new System.Drawing.Point(0,0);
	    this.LblCurValue.Name="LblCurValue";
	    this.LblCurValue.Size=new System.Drawing.Size(100,23);
	    this.LblCurValue.TabIndex=0;
	    // 
	    // GridMonitor
	    // 
	    this.Name="GridMonitor";
	    this.ResumeLayout(false);
	}
	#endregion
    }
}
