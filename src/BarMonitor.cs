/*
 * Draws a vertical level meter: two side-by-side columns of thin horizontal cells, lit from the
 * bottom in proportion to where the current value sits between MinValue and MaxValue, with a text
 * label docked underneath. InitializeLayout and OnSizeChanged fix the width, enforce a minimum
 * height and compute maxrow, the number of cell rows that fit. OnPaint reads maxrow and the
 * current value to decide how many rows to light. Callers feed readings through SetValue, which
 * clamps them into range and repaints only when the clamped value changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Monitors {
    public class BarMonitor:UserControl {
	#region Constants
	/// <summary>
	/// Pixel geometry of the meter; each cell row takes _C_CellHeight plus _C_CellMargin, so 3 px
	/// per row.
	/// </summary>
	private const int _C_TopMargin=5;
	private const int _C_SideMargin=10;
	private const int _C_CellHeight=2;
	private const int _C_CellMargin=1;
	private const int _C_CellWidth=18;
	/// <summary>
	/// Smallest number of rows the control may shrink to; it feeds the minimum-height formula.
	/// </summary>
	private const int _C_MinCellRow=10;
	#endregion

	#region Public Properties
	[System.ComponentModel.Category("Value")]
	[System.ComponentModel.Description("最大值")]
	[System.ComponentModel.DefaultValue(100.0f)]
	public float MaxValue {
	    get {
		return _MaxValue;
	    }
	    // Keeps MaxValue strictly above MinValue: with MinValue 0, assigning -5 stores 1. Only the
	    // bound changes; CurValue keeps its stored value until the next SetValue.
	    set {
		if (value<=_MinValue) {
		    _MaxValue=_MinValue+1;
		} else {
		    _MaxValue=value;
		}
		this.Invalidate();
	    }
	}

	[System.ComponentModel.Description("最小值")]
	[System.ComponentModel.DefaultValue(0.0f)]
	[System.ComponentModel.Category("Value")]
	public float MinValue {
	    get {
		return _MinValue;
	    }
	    // Mirror of MaxValue: with MaxValue 100, assigning 150 stores 99.
	    set {
		if (value>=_MaxValue) {
		    _MinValue=_MaxValue-1;
		} else {
		    _MinValue=value;
		}
		this.Invalidate();
	    }
	}

	[System.ComponentModel.Category("Value")]
	[System.ComponentModel.DefaultValue(0.0f)]
	[System.ComponentModel.Description("当前值")]
	public float CurValue {
	    get {
		return _CurValue;
	    }
	}

	[System.ComponentModel.Category("Appearance")]
	[System.ComponentModel.DefaultValue(typeof(Color),"Green")]
	[System.ComponentModel.Description("背景条的颜色")]
	public Color BackBarColor {
	    get {
		return _BackBarColor;
	    }
	    set {
		_BackBarColor=value;
		this.Invalidate();
	    }
	}

	[System.ComponentModel.DefaultValue(typeof(Color),"Chartreuse")]
	[System.ComponentModel.Description("活动条的颜色")]
	[System.ComponentModel.Category("Appearance")]
	public Color BarColor {
	    get {
		return _BarColor;
	    }
	    set {
		_BarColor=value;
		this.Invalidate();
	    }
	}
	#endregion

	#region Private Members
	private float _MaxValue=100.0f;
	private float _MinValue;
	private float _CurValue;
	/// <summary>
	/// Last value that triggered a repaint; SetValue compares against it to skip redundant
	/// invalidation.
	/// </summary>
	private float _OldValue;
	private string _TxtCurValue="0";
	private Color _BarColor=Color.Chartreuse;
	private Color _BackBarColor=Color.Green;
	/// <summary>
	/// Count of cell rows that fit the current height, recomputed on every resize and read by
	/// OnPaint.
	/// </summary>
	private int maxrow;
	#endregion
	
	#region Construct the Monitor
	public BarMonitor() {
	    InitializeComponent();
	    InitializeLayout();
	}
	#endregion

	private void InitializeLayout() {
	    this.SuspendLayout();

	    LblCurValue.Name="LblCurValue";
	    LblCurValue.Text=_TxtCurValue;
	    LblCurValue.TextAlign=ContentAlignment.MiddleCenter;
	    LblCurValue.Font=new Font("Verdana",11.0f,FontStyle.Regular,GraphicsUnit.Pixel);
	    LblCurValue.Dock=DockStyle.Bottom;
	    // Adds 5 px of padding above the font's preferred height; this label height is part of
	    // every height calculation below.
	    LblCurValue.Height=LblCurValue.PreferredSize.Height+5;

	    this.Name="BarMonitor";
	    this.BackColor=Color.Black;
	    this.ForeColor=_BarColor;
	    
	    this.Controls.Add(LblCurValue);
	    
	    // Fixed width: 10 + 18 + 1 + 18 + 10 = 57 px, two cell columns with a 1 px gap between the
	    // side margins.
	    int width=_C_SideMargin+_C_CellWidth+_C_CellMargin+_C_CellWidth+_C_SideMargin;
	    // Minimum height is the top margin, the label and ten 3 px rows: 5 + label height + 30.
	    int height=_C_TopMargin + LblCurValue.Height + _C_MinCellRow*_C_CellHeight+_C_MinCellRow*_C_CellMargin;
	    
	    this.ClientSize=new System.Drawing.Size(width,height);
	    
	    // Space left for cells once the top margin and the docked label are taken out.
	    int curheight=this.ClientSize.Height-_C_TopMargin-LblCurValue.Height;
	    // Whole rows only. Example: 100 px of cell space / 3 = 33 rows.
	    maxrow=curheight/(_C_CellHeight+_C_CellMargin);

	    this.ResumeLayout(false);
	    this.PerformLayout();
	}

	protected override void OnSizeChanged(EventArgs e) {
	    this.SuspendLayout();
	    base.OnSizeChanged(e);
	    int width=_C_SideMargin+_C_CellWidth+_C_CellMargin+_C_CellWidth+_C_SideMargin;
	    int height;
	    int minheight=_C_TopMargin + LblCurValue.Height + _C_MinCellRow*_C_CellHeight+_C_MinCellRow*_C_CellMargin;

	    // Width is forced back to 57 px whatever the caller set; only the height can grow, and it
	    // never drops below the ten-row minimum.
	    if (this.ClientSize.Height<minheight) {
		height=minheight;
	    } else {
		height=this.ClientSize.Height;
	    }
	    
	    this.ClientSize=new System.Drawing.Size(width,height);
	    int curheight=this.ClientSize.Height-_C_TopMargin-LblCurValue.Height;
	    maxrow=curheight/(_C_CellHeight+_C_CellMargin);

	    this.ResumeLayout(false);
	    this.PerformLayout();
	    this.Invalidate();
	}

	#region OnPaint
	protected override void OnPaint(PaintEventArgs pea) {
	    System.Drawing.Graphics g=pea.Graphics;
	    this.SuspendLayout();

	    try {
		// Lit row count scales maxrow by the value's fraction of the range. Example: maxrow 33,
		// range 0 to 100, value 50 gives Math.Round(16.5), which rounds to even, so 16 rows.
		int litrows=(int)Math.Round(maxrow*((_CurValue-_MinValue)/(_MaxValue-_MinValue)));
		
		HatchBrush bkb=new HatchBrush(HatchStyle.Percent50,_BackBarColor,this.BackColor);
		HatchBrush ab=new HatchBrush(HatchStyle.Horizontal,_BarColor,_BarColor);
		int left1=_C_SideMargin;
		int right1=left1+_C_CellWidth-1;
		// The first column covers x 10 to 27, pixel 28 is the gap, and the second column starts at
		// 29.
		int left2=right1+1+_C_CellMargin;
		for (int i=0;i<maxrow;i++) {
		    // Each row starts 3 px below the previous one, beginning 5 px from the top.
		    int y=_C_TopMargin+(_C_CellHeight+_C_CellMargin)*i;
		    // Rows are counted from the top, so the first maxrow-litrows rows are unlit
		    // background and the rest are lit.
		    if (i+1<=(maxrow-litrows)) {
			g.FillRectangle(bkb,left1,y,_C_CellWidth,_C_CellHeight);
			g.FillRectangle(bkb,left2,y,_C_CellWidth,_C_CellHeight);
		    } else {
			g.FillRectangle(ab,left1,y,_C_CellWidth,_C_CellHeight);
			g.FillRectangle(ab,left2,y,_C_CellWidth,_C_CellHeight);
		    }
		}

		bkb.Dispose();
		ab.Dispose();

		this.ResumeLayout();
		this.PerformLayout();
	    } catch (Exception e) {
		throw e;
	    }
	    base.OnPaint(pea);
	}
	#endregion

	public override string ToString() {
	    return this.Name;
	}

	/// <summary>
	/// Clamps into [MinValue, MaxValue], then rewrites the label with the number and repaints only
	/// when the clamped value differs from the last one shown, so repeated readings cost nothing.
	/// </summary>
	public void SetValue(float value) {
	    if (value<_MinValue) {
		_CurValue=_MinValue;
	    } else if (value>_MaxValue) {
		_CurValue=_MaxValue;
	    } else {
		_CurValue=value;
	    }
	    if (_CurValue!=_OldValue) {
		_OldValue=_CurValue;
		LblCurValue.Text=_CurValue.ToString();
		this.Invalidate();
	    }
	}

	/// <summary>
	/// Same clamping and change check, but the label always shows the caller's text, even when the
	/// bar itself does not need redrawing.
	/// </summary>
	public void SetValue(float value, string valuetext) {
	    if (value<_MinValue) {
		_CurValue=_MinValue;
	    } else if (value>_MaxValue) {
		_CurValue=_MaxValue;
	    } else {
		_CurValue=value;
	    }
	    if (_CurValue!=_OldValue) {
		_OldValue=_CurValue;
		LblCurValue.Text=valuetext;
		this.Invalidate();
	    } else {
		LblCurValue.Text=valuetext;
	    }
	}

	#region Components
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components=null;
	private System.Windows.Forms.Label LblCurValue;
	protected override void Dispose(bool disposing) {
	    if(disposing && (components != null)) {
		components.Dispose();
	    }
	    base.Dispose( disposing );
	}

	private void InitializeComponent() {
	    this.components=new System.ComponentModel.Container();
	    this.LblCurValue=new System.Windows.Forms.Label();
	    this.SuspendLayout();
	    // 
	    // LblCurValue
	    // 
	    this.LblCurValue.Name="LblCurValue";
	    // 
	    // BarMonitor
	    // 
	    this.Name="BarMonitor";
	    this.ResumeLayout(false);
	    this.PerformLayout();
	}
	#endregion

    }
}
