/*
 * Extends the WinForms DataGrid for a bound DataTable. It keeps the vertical scrollbar shown and
 * paints its own column captions, row labels and error icons over the base drawing. A caption with
 * '\n' has its first line merged over neighbouring columns that share it. The header height is
 * fitted to the measured captions. It moves the current cell past read-only or zero-width columns,
 * wrapping to the next or previous row, and can start new-row entry through a timer. As an
 * application message filter it turns Delete key presses into DeleteCurrentLine, which raises
 * CurrentLineDeleting, applies the min/max protection rules, deletes the row, and then raises
 * CurrentLineDeleted and VerifyAndRefreshData.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for DataGridWithVertScrollBar.
	/// </summary>
	public class DataGridWithVertScrollBar : System.Windows.Forms.DataGrid, System.Windows.Forms.IMessageFilter
	{
		/// <summary>
		/// Index of the table column whose values label the row headers and whose caption is drawn
		/// above them; -1 numbers rows from 1 instead.
		/// </summary>
		protected int			m_iColumnNrForRowHeader	=	-1;
		/// <summary>
		/// Paired by index with m_iaErrorListCol: entry i marks row m_iaErrorListRow[i], column
		/// m_iaErrorListCol[i]. An empty column array marks whole rows in MyGetColorRowCol.
		/// </summary>
		protected int[]			m_iaErrorListRow;
		protected int[]			m_iaErrorListCol;
		protected System.Drawing.Icon	m_iconError;
		/// <summary>
		/// The three layout constants are used only by ShowScrollBars, to place the scrollbar below
		/// the caption bar and inside the border.
		/// </summary>
		private const
			 int			CAPTIONHEIGHT	=	19;
		private const
			int			BORDEREIGHT		=	2;
		private const
			int			BORDERWIDTH		=	2;
		/// <summary>
		/// m_iLastRow and m_iLastCol hold the previously accepted cell, which OnCurrentCellChanged
		/// uses to tell the direction of movement.
		/// </summary>
		private int			m_iLastRow		=	0;
		private int			m_iLastCol		=	0;
		/// <summary>
		/// Target row of a redirect made by OnCurrentCellChanged; -1 means no redirect is pending.
		/// </summary>
		private int			m_iStayAtThisRow			=	-1;
		/// <summary>
		/// One-shot 50 ms timer that moves the current cell to m_iRowToSelect, column 0, after
		/// new-row entry is started.
		/// </summary>
		private System.Windows.Forms.Timer tSelect;
		/// <summary>
		/// 100 ms debounce timer: every OnLayout restarts it, so a burst of layouts ends in a
		/// single Refresh.
		/// </summary>
		private System.Windows.Forms.Timer tInitLayout;
		private int			m_iRowToSelect			=	-1;
		/// <summary>
		/// -1 means no limit on rows added through cell navigation.
		/// </summary>
		private int			m_iMaxRowsAllowed		=	-1;
		protected bool	m_bCellSelect			=	false;
		protected bool		m_bAllRowsCanBeEmpty	=	true;
		/// <summary>
		/// Column-0 values that mark the protected first and last lines when m_bAllRowsCanBeEmpty
		/// is false.
		/// </summary>
		protected double		m_dNotDeletableValueMin	=	0;
		protected double		m_dNotDeletableValueMax	=	100;
		/// <summary>
		/// Set on mouse down and cleared by any mouse move, so a right-button release opens the
		/// context menu only if the mouse stayed still.
		/// </summary>
		private bool		m_bMouseClicked			=	false;
		private int			m_iLastColoredRow		=	0;
		private int			m_iLastColoredCol		=	0;
		private const 
			int WM_KEYDOWN						= 	256;
		private const
			int WM_KEYUP						= 	257;
		private const
			int WM_LBUTTONDOWN					=	513;
		/// <summary>
		/// Cleared by every left-button-down the filter sees in the application, then set again by
		/// this grid's Click. It stays true only while the last click landed on the grid.
		/// </summary>
		private bool		m_bDataGridClicked		=	false;
		/// <summary>
		/// While true, OnPaint draws nothing at all, not even the base grid.
		/// </summary>
		private bool		m_bNoOnPaintRefresh		=	false;
		/// <summary>
		/// Backing field of ColumnHeaderHeight; OnPaint recomputes it from the measured captions.
		/// </summary>
		private int			iColumnHeaderHeight		=	13;
		/// <summary>
		/// Recomputed on every paint; when true, left clicks on cells do not reach the base grid.
		/// </summary>
		private bool		bAllColumnsReadonly		=	false;
		/// <summary>
		/// Set by OnLeave while it moves the current cell, so RowChanged skips its trailing
		/// Refresh.
		/// </summary>
		private bool		bNoRefresh				=	false;

		/// <summary>
		/// Copies the visible and binding settings of an existing grid, so it can be swapped in for
		/// that grid; setting Parent adds this control to the same container. This constructor
		/// creates neither timer and does not subscribe to Click, and OnLayout checks tInitLayout
		/// for null.
		/// </summary>
		public DataGridWithVertScrollBar(DataGrid dg)
		{
			// manual copy ...
			AccessibleDefaultActionDescription	=	dg.AccessibleDefaultActionDescription;
			AccessibleDescription				=	dg.AccessibleDescription;
			AccessibleName						=	dg.AccessibleName;
			AccessibleRole						=	dg.AccessibleRole;
			AllowDrop							=	dg.AllowDrop;
			// Assigning the same property twice has no further effect.
			AllowDrop							=	dg.AllowDrop;
			AllowNavigation						=	dg.AllowNavigation;
			AllowSorting						=	dg.AllowSorting;
			AlternatingBackColor				=	dg.AlternatingBackColor;
			Anchor								=	dg.Anchor;
			BackColor							=	dg.BackColor;
			BackgroundColor						=	dg.BackgroundColor;
			BindingContext						=	dg.BindingContext;
			BorderStyle							=	dg.BorderStyle;
			Bounds								=	dg.Bounds;
			CaptionBackColor					=	dg.CaptionBackColor;
			CaptionFont							=	dg.CaptionFont;
			CaptionForeColor					=	dg.CaptionForeColor;
			CaptionText							=	dg.CaptionText;
			CaptionVisible						=	dg.CaptionVisible;
			Capture								=	dg.Capture;
			CausesValidation					=	dg.CausesValidation;
			ClientSize							=	dg.ClientSize;
			ColumnHeadersVisible				=	dg.ColumnHeadersVisible;
			ContextMenu							=	dg.ContextMenu;
			DataMember							=	dg.DataMember;
			DataSource							=	dg.DataSource;
			Dock								=	dg.Dock;
			Enabled								=	dg.Enabled;
			FlatMode							=	dg.FlatMode;
			Font								=	dg.Font;
			ForeColor							=	dg.ForeColor;
			GridLineColor						=	dg.GridLineColor;
			GridLineStyle						=	dg.GridLineStyle;
			HeaderBackColor						=	dg.HeaderBackColor;
			HeaderFont							=	dg.HeaderFont;
			HeaderForeColor						=	dg.HeaderForeColor;
			Height								=	dg.Height;
			ImeMode								=	dg.ImeMode;
			IsAccessible						=	dg.IsAccessible;
			Left								=	dg.Left;
			LinkColor							=	dg.LinkColor;
			Location							=	dg.Location;
			Name								=	dg.Name;
			Parent								=	dg.Parent;
			ParentRowsBackColor					=	dg.ParentRowsBackColor;
			ParentRowsForeColor					=	dg.ParentRowsForeColor;
			ParentRowsLabelStyle				=	dg.ParentRowsLabelStyle;
			ParentRowsVisible					=	dg.ParentRowsVisible;
			PreferredColumnWidth				=	dg.PreferredColumnWidth;
			PreferredRowHeight					=	dg.PreferredRowHeight;
			ReadOnly							=	dg.ReadOnly;
			Region								=	dg.Region;
			RightToLeft							=	dg.RightToLeft;
			RowHeadersVisible					=	dg.RowHeadersVisible;
			RowHeaderWidth						=	dg.RowHeaderWidth;
			SelectionBackColor					=	dg.SelectionBackColor;
			SelectionForeColor					=	dg.SelectionForeColor;
			Site								=	dg.Site;
			Size								=	dg.Size;
			TabIndex							=	dg.TabIndex;
			TabStop								=	dg.TabStop;
			Tag									=	dg.Tag;
			Top									=	dg.Top;
			Visible								=	dg.Visible;
			Width								=	dg.Width;

			// The base grid hides the bar when all rows fit; ShowScrollBars shows it again each
			// time its visibility changes.
			VertScrollBar.Visible		=	true;
			VertScrollBar.VisibleChanged	+=	new EventHandler(ShowScrollBars);

			m_iaErrorListRow	=	new int[0];
			m_iaErrorListCol	=	new int[0];
			m_bCellSelect		=	false;

			// install a message filter to process keyevents (e.g. delete of line)
			System.Windows.Forms.Application.AddMessageFilter(this);
		}

		/// <summary>
		/// Designer path: creates both timers and the Click hook, in addition to the scrollbar and
		/// filter setup shared with the copy constructor.
		/// </summary>
		public DataGridWithVertScrollBar()
		{
			VertScrollBar.Visible		=	true;
			VertScrollBar.VisibleChanged	+=	new EventHandler(ShowScrollBars);

			m_iaErrorListRow	=	new int[0];
			m_iaErrorListCol	=	new int[0];
			m_bCellSelect		=	false;

			tSelect				=	new System.Windows.Forms.Timer();
			tSelect.Interval	=	50;
			tSelect.Tick		+=	new EventHandler(tSelect_Tick);

			tInitLayout			=	new System.Windows.Forms.Timer();
			tInitLayout.Interval = 100;
			tInitLayout.Tick	+=	new EventHandler(tInitLayout_Tick);

			// Click marks the grid as the target for Delete key handling in PreFilterMessage.
			Click				+=	new EventHandler(DataGridWithVertScrollBar_Click);

			// install a message filter to process keyevents (e.g. delete of line)
			System.Windows.Forms.Application.AddMessageFilter(this);
		}

		protected override void Dispose( bool disposing )
		{
			// The application holds this control in its filter list until it is removed here.
			System.Windows.Forms.Application.RemoveMessageFilter(this);
			base.Dispose( disposing );
		}

		/// <summary>
		/// A handler returning false cancels the deletion. With several subscribers, only the last
		/// handler's return value counts.
		/// </summary>
		public delegate bool CurrentLineDeletingEvent(Object sender);
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("Pre deleting event\nreturn = false: line will not deleted")]
		public event CurrentLineDeletingEvent CurrentLineDeleting;

		/// <summary>
		/// bDeleted carries bCanDelete, so it is false both when the row was protected and when
		/// CurrentLineDeleting vetoed it.
		/// </summary>
		public delegate void CurrentLineDeletedEvent(Object sender, bool bDeleted);
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("Post deleteing event\n2nd parameter: true: line is deleted")]
		public event CurrentLineDeletedEvent CurrentLineDeleted;

		/// <summary>
		/// The point is in the grid's client coordinates, taken from the mouse-up event.
		/// </summary>
		public delegate void ShowContextMenuEvent(Object sender, System.Drawing.Point pCurrentPosition);
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("Message to show the context menu")]
		public event ShowContextMenuEvent ShowContextMenu;

		/// <summary>
		/// Raised after a deletion attempt, any row change or deletion on the bound table, on
		/// leaving the grid, and after ClearData.
		/// </summary>
		public delegate void VerifyAndRefreshDataEvent(Object sender);
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("To verify and refresh the data")]
		public event VerifyAndRefreshDataEvent VerifyAndRefreshData;

		public delegate void DataTableClearedEvent(Object sender);
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("Post Clear DataTable event")]
		public event DataTableClearedEvent DataTableCleared;

		/// <summary>
		/// A left click on a column header reaches the base grid (which sorts) only when sorting is
		/// allowed. A left click on a cell reaches it only when the grid and not every column are
		/// read-only, so fully read-only grids do not move their selection. All other clicks go
		/// straight to the base grid, and exceptions are swallowed.
		/// </summary>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			m_bCellSelect	=	false;
			m_bMouseClicked	=	true;
			try
			{
				System.Drawing.Point	mousePosition	=	new System.Drawing.Point(e.X, e.Y);
				DataGrid.HitTestInfo	objHitTest		=	HitTest(mousePosition);

				if ((objHitTest.Type == DataGrid.HitTestType.ColumnHeader)
					&& (e.Button == MouseButtons.Left))
				{
					if (!AllowSorting)
						return;
					base.OnMouseDown(e);
					// Repaint at once so the custom header text is drawn again after the base grid
					// sorts.
					this.Refresh();
				}
				else
					if ((objHitTest.Type == DataGrid.HitTestType.Cell)
						&& (e.Button == MouseButtons.Left))
				{
					m_bCellSelect		=	true;

					BindingManagerBase bmb	=	this.BindingContext[this.DataSource, this.DataMember];

					if (!ReadOnly && !bAllColumnsReadonly)
						base.OnMouseDown(e);
				}
				else
				{
					base.OnMouseDown(e);
				}
			}
			catch
			{
			}
		}

		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			// Right-button release counts as a context-menu request only if no mouse move came
			// after the press.
			if (m_bMouseClicked)
			{
				if (e.Button == MouseButtons.Right)
				{
					if (ShowContextMenu != null)
						ShowContextMenu(this, new Point(e.X,e.Y));
				}
			}
			base.OnMouseUp(e);

		}

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			m_bMouseClicked	=	false;
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Lets the base grid paint first, then draws over it. Steps: captions of the row-header
		/// column and of each column, merged group captions, row labels with error icons, the
		/// read-only summary, and finally the header height. Any exception is caught, so a bad
		/// paint leaves the base drawing in place.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if (!m_bNoOnPaintRefresh)
			{
				try
				{
					int						iHeaderHeight = iColumnHeaderHeight;

					// reset scrollbar, its necessary, because
					// it is not calculated in base class (not working)
					if (!VertScrollBar.Visible)
						VertScrollBar.Visible		=	true;

					// Keeps the current array reference. If painting assigns a different
					// ErrorListRow whose length or contents differ, the base grid is painted a
					// second time.
					int[]					iaErrorRows	=	m_iaErrorListRow;

					// Pushes ColumnHeaderHeight into the base grid's header font height before the
					// base grid lays out its header.
					setColumnHeaderSize();


					base.OnPaint(e);

					// work round, to assure correct paint
					if (iaErrorRows.Length != m_iaErrorListRow.Length)
						base.OnPaint(e);
					else
					{
						for (int i=0; i<m_iaErrorListRow.Length; i++)
							if (iaErrorRows[i] != m_iaErrorListRow[i])
							{
								base.OnPaint(e);
								break;
							}
					}

					try
					{
						System.Drawing.Rectangle	rectCell;
						System.Drawing.SizeF		size;
						// The explicit cast throws for a source other than a DataTable; the inner
						// catch then writes a debug line and skips all custom drawing.
						DataTable					dt			=	(DataTable)DataSource;

						if (dt != null)
						{
							// Centres the row-header column's caption in the row header area: y 25
							// below a visible caption bar, otherwise y 7.
							if (m_iColumnNrForRowHeader >= 0)
							{
								String						ss	=	dt.Columns[m_iColumnNrForRowHeader].Caption;
								size	=	e.Graphics.MeasureString(ss, this.Font);

								if (RowHeadersVisible)
								{
									if (CaptionVisible)
									{
										e.Graphics.DrawString(ss,
											this.Font,
											new System.Drawing.SolidBrush(this.ForeColor),
											RowHeaderWidth/2 - size.Width/2, 25);
									}
									else
									{
										e.Graphics.DrawString(ss,
											this.Font,
											new System.Drawing.SolidBrush(this.ForeColor),
											RowHeaderWidth/2 - size.Width/2,  7);
									}
								}
							}

							String					sOldFirstLine	=	"";
							int						iLeft			=	0;
							int						iRight			=	0;
							int						iTopShift		=	0;

							// Recomputed below as the tallest measured caption; it stays 0 when
							// row headers are hidden, and is then written to ColumnHeaderHeight.
							iHeaderHeight		=	0;

							// If any caption has a second line, every column's lower text moves
							// down 15 px to leave room for the group line above it.
							for (int iCol=0; iCol<dt.Columns.Count; iCol++)
							{
								int i = dt.Columns[iCol].Caption.IndexOf('\n');
								if (i >= 0)
								{
									iTopShift	=	15;
									break;
								}
							}

							// GetCellBounds of row 0 gives each column's horizontal extent, and a
							// zero width marks a hidden column, which is skipped. Consecutive
							// visible columns with the same first caption line form one run from
							// iLeft to iRight. The run's text is drawn once, when the first line
							// changes or after the loop ends.
							for (int iCol=0; iCol<dt.Columns.Count; iCol++)
							{
								rectCell	=	GetCellBounds(0, iCol);
								if (rectCell.Width > 0)
								{

									String					sColHeaderCaption		=	dt.Columns[iCol].Caption;

									String					sFirstLine				=	"";
									int						iPositionOfTheSecondLine;

									iPositionOfTheSecondLine	=	sColHeaderCaption.IndexOf('\n');
									if (iPositionOfTheSecondLine >= 0)
									{
										sFirstLine	=	sColHeaderCaption.Substring(0, iPositionOfTheSecondLine);
										if (iPositionOfTheSecondLine < sColHeaderCaption.Length)
											sColHeaderCaption	=	sColHeaderCaption.Substring(iPositionOfTheSecondLine+1);
										else
											sColHeaderCaption	=	"";
									}
									size	=	e.Graphics.MeasureString(sColHeaderCaption, this.Font);

									if (RowHeadersVisible)
									{
										// Header Text
										float			fSizeX	=	size.Width + 10;
										// Text width plus 10 px of padding, clamped to the cell
										// width. When clamped, the text is measured again wrapped
										// to that width, so its height grows.
										if (fSizeX	>	rectCell.Width)
										{
											fSizeX	=	rectCell.Width;
											size	=	e.Graphics.MeasureString(sColHeaderCaption, this.Font, (int)fSizeX);
										}

										// Example: iTopShift 15 and a measured height of 13.0 give
										// 15 + (int)14.5 + 2 = 31 px.
										int iHeight = iTopShift + (int)(size.Height + 1.5) + 2;
										if (iHeight > iHeaderHeight)
										{
											iHeaderHeight	=	iHeight;
										}

										if (CaptionVisible)
										{
											e.Graphics.DrawString(sColHeaderCaption,
												this.Font,
												new System.Drawing.SolidBrush(this.ForeColor),
												new System.Drawing.Rectangle(new Point((int)(rectCell.Left + rectCell.Width/2 - fSizeX/2), 25 + iTopShift),
													new Size((int)fSizeX, (int)size.Height)));
										}
										else
										{
											e.Graphics.DrawString(sColHeaderCaption,
												this.Font,
												new System.Drawing.SolidBrush(this.ForeColor),
												new System.Drawing.Rectangle(new Point((int)(rectCell.Left + rectCell.Width/2 - fSizeX/2),  7 + iTopShift),
													new Size((int)fSizeX, (int)size.Height)));
										}

										// A new first line closes the previous run; an empty first
										// line means the run had no group text and nothing is
										// drawn for it.
										if (sOldFirstLine != sFirstLine)
										{
											if (sOldFirstLine != "")
											{
												size	=	e.Graphics.MeasureString(sOldFirstLine, this.Font);
												if (CaptionVisible)
												{
													// Fills a 16 px band across the run to hide what the
													// base grid drew there, then centres the group text:
													// band at y 21 and text at y 23 below a caption bar,
													// otherwise 3 and 5.
													e.Graphics.FillRectangle(new SolidBrush(HeaderBackColor),
														new Rectangle(new Point(iLeft, 21),
														new Size(iRight - iLeft, 16)));

													e.Graphics.DrawString(sOldFirstLine,
														this.Font,
														new System.Drawing.SolidBrush(this.ForeColor),
														new System.Drawing.Rectangle(new Point(	iLeft + (iRight - iLeft)/2 - (int)(size.Width+1.5)/2,
															23),
															new Size((int)(size.Width+1.5), (int)(size.Height+1.5) + 4)));
												}
												else
												{
													e.Graphics.FillRectangle(new SolidBrush(HeaderBackColor),
														new Rectangle(new Point(iLeft, 3),
														new Size(iRight - iLeft, 16)));

													e.Graphics.DrawString(sOldFirstLine,
														this.Font,
														new System.Drawing.SolidBrush(this.ForeColor),
														new System.Drawing.Rectangle(new Point(iLeft + (iRight - iLeft)/2 - (int)(size.Width+1.5)/2,
															5),
															new Size((int)(size.Width+1.5), (int)(size.Height+1.5) + 4)));
												}
											}
											// Starts the next run at this column; iRight below
											// extends it to each later visible column.
											iLeft		=	rectCell.Left;
											sOldFirstLine	=	sFirstLine;
										}
										iRight		=	rectCell.Right;
									}
								} // rectCell.Width > 0
							}

							// Draws the last run, which the loop never closes itself.
							if (sOldFirstLine != "")
							{
								size	=	e.Graphics.MeasureString(sOldFirstLine, this.Font);
								if (CaptionVisible)
								{
									e.Graphics.FillRectangle(new SolidBrush(HeaderBackColor),
										new Rectangle(new Point(iLeft, 21),
										new Size(iRight - iLeft, 16)));

									e.Graphics.DrawString(sOldFirstLine,
										this.Font,
										new System.Drawing.SolidBrush(this.ForeColor),
										new System.Drawing.Rectangle(new Point(	iLeft + (iRight - iLeft)/2 - (int)(size.Width+1.5)/2,
											23),
											new Size((int)(size.Width+1.5), (int)(size.Height+1.5) + 4)));
								}
								else
								{
									e.Graphics.FillRectangle(new SolidBrush(HeaderBackColor),
										new Rectangle(new Point(iLeft, 3),
										new Size(iRight - iLeft, 16)));

									e.Graphics.DrawString(sOldFirstLine,
										this.Font,
										new System.Drawing.SolidBrush(this.ForeColor),
										new System.Drawing.Rectangle(new Point(iLeft + (iRight - iLeft)/2 - (int)(size.Width+1.5)/2,
											5),
											new Size((int)(size.Width+1.5), (int)(size.Height+1.5) + 4)));
								}
							}

							// Row Header
							for (int iRow=0; iRow<dt.Rows.Count; iRow++)
							{
								// Column 0's bounds give the row's vertical position on screen.
								rectCell				=	GetCellBounds(iRow, 0);
								// Skips rows whose top lies within the header band (plus 20 px
								// when the caption bar shows), so labels are not drawn over the
								// headers.
								if (rectCell.Y > iHeaderHeight + (CaptionVisible?20:0))
								{
									if (m_iColumnNrForRowHeader  >= 0)
									{
										// The grid indexer reads the displayed cell value for the
										// label.
										sOldFirstLine	=	base[iRow, m_iColumnNrForRowHeader].ToString();
									}
									else
									{
										sOldFirstLine	=	(iRow+1).ToString();
									}
									size			=	e.Graphics.MeasureString(sOldFirstLine, this.Font);

									// Right-aligned with a 4 px margin inside the row header.
									e.Graphics.DrawString(sOldFirstLine,
										this.Font, new System.Drawing.SolidBrush(this.ForeColor),
										RowHeaderWidth - size.Width - 4, rectCell.Y + 2);

									// Draws a 14×14 icon at x 8 for each error entry naming this
									// row; duplicate entries redraw it in the same place.
									if (m_iconError != null)
									{
										// test on error for this row
										for (int i=0; i<m_iaErrorListRow.Length; i++)
										{
											if (m_iaErrorListRow[i] == iRow)
											{
												e.Graphics.DrawIcon(m_iconError, new System.Drawing.Rectangle(8, rectCell.Y + 1, 14, 14));
											}
										}
									}
								}
							}
							// True only when the first table style covers every table column and
							// each of them is read-only or hidden. If the style lacks a column, or
							// there is no style, the result is false.
							bAllColumnsReadonly	=	true;
							for (int iCol=0; iCol<dt.Columns.Count; iCol++)
							{
								rectCell	=	GetCellBounds(0, iCol);
								if (TableStyles.Count > 0 && TableStyles[0].GridColumnStyles.Count>iCol)
								{
									bAllColumnsReadonly	&=	TableStyles[0].GridColumnStyles[iCol].ReadOnly || rectCell.Width <= 0;
								}
								else
								{
									bAllColumnsReadonly	=	false;
								}
							}
						}
						// The setter calls OnLayout, which restarts tInitLayout, so a changed
						// height appears after one more refresh about 100 ms later.
						if (iHeaderHeight != ColumnHeaderHeight)
						{
							ColumnHeaderHeight = iHeaderHeight;	// -> invalidate
						}
					}
					catch (Exception ex)
					{
						System.Diagnostics.Debug.WriteLine("OnPaint() Error: " + ex.Message, "DataGridWithVertScrollBar");
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Runs when the bar's visibility changes. If the grid is visible but the bar was hidden,
		/// it is placed and shown again. Example: client width 300, bar width 17 and a visible
		/// caption give x = 300 − 17 − 2 = 281, y = 19 + 2 = 21, and height = client height − 19 −
		/// 4.
		/// </summary>
		private void ShowScrollBars(object sender, EventArgs e)
		{
			try
			{
				if (Visible)
				{
					if (!VertScrollBar.Visible)
					{
						int		iScrollWidth	=	VertScrollBar.Width;
						VertScrollBar.Location  =   new System.Drawing.Point(this.ClientRectangle.Width - iScrollWidth - BORDEREIGHT,
																			 (CaptionVisible?CAPTIONHEIGHT:0) + BORDERWIDTH);
						VertScrollBar.Size		=	new System.Drawing.Size(iScrollWidth, this.ClientRectangle.Height - (CaptionVisible?CAPTIONHEIGHT:0) - BORDERWIDTH*2);
						VertScrollBar.Show();
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Spreads the width among visible columns, and zero-width columns stay hidden. Visible
		/// DataGridColoredBoolColumn columns get 30 px each. The others share what is left after
		/// the row header, 5 px and the scrollbar, capped at 100 px. Example: width 500, row header
		/// 35, bar 17, one bool column and four others: offset 87, (500 − 87) / 4 = 103, capped to
		/// 100.
		/// </summary>
		protected override void OnResize(System.EventArgs e)
		{
			try
			{
				if (TableStyles.Count > 0)
				{
					GridColumnStylesCollection	cols	=	TableStyles[0].GridColumnStyles;

					// Prefers the style mapped to the bound table's name and falls back to the
					// first style.
					if (TableStyles.Contains(DataTableSource.TableName))
					{
						cols	=	TableStyles[DataTableSource.TableName].GridColumnStyles;
					}

					int					iColCount	=	0;
					int					iOffs		=	RowHeaderWidth + 5;

					iOffs	+=	VertScrollBar.Width;

					foreach (DataGridColumnStyle dcs in cols)
					{
						if (dcs.Width > 0)
						{
							if (dcs is DataGridColoredBoolColumn)
								iOffs	+=	30;
							else
								iColCount++;
						}
					}

					foreach (DataGridColumnStyle dcs in cols)
					{
						int				iWidth		=	(this.Width - iOffs) / iColCount;
						if (iWidth > 100)
						{
							iWidth		=	100;
						}
						if (dcs.Width > 0)
							if (dcs is DataGridColoredBoolColumn)
								dcs.Width	=	30;
							else
								dcs.Width	=	iWidth;
					}
				}
			}
			catch
			{
			}
			// The base resize runs even when the width calculation failed.
			base.OnResize(e);
		}

		/// <summary>
		/// If the new cell is read-only or hidden, it steps one column in the direction of travel
		/// and assigns CurrentCell, which re-enters this method until an editable cell is found. A
		/// jump of more than one column (a mouse click) is treated as coming from beyond the edge:
		/// a click right of the old cell searches leftwards, and a click left of it searches
		/// rightwards.
		/// </summary>
		protected override void OnCurrentCellChanged(System.EventArgs e)
		{
			try
			{
				DataGridCell				dgc		=	CurrentCell;

				int							iRow	=	CurrentCell.RowNumber;
				int							iCol	=	CurrentCell.ColumnNumber;

				GridColumnStylesCollection	cols	=	TableStyles[0].GridColumnStyles;

				if (TableStyles.Contains(DataTableSource.TableName))
				{
					cols	=	TableStyles[DataTableSource.TableName].GridColumnStyles;
				}
				DataGridColumnStyle			objColStyle	=	cols[iCol];

				int							iMaxCol	=	cols.Count - 1;
				int							iMaxRow	=	((DataTable)DataSource).Rows.Count - 1;

				// default new position
				int							iNewCol	=	iCol;
				int							iNewRow	=	iRow;


				if (objColStyle.ReadOnly || objColStyle.Width == 0)
				{
					// search right readonly column
					if (System.Math.Abs(iCol - m_iLastCol) > 1)
					{
						// shift position from mouse click
						if (iCol > m_iLastCol)
							m_iLastCol = iMaxCol+1;
						else
							if (iCol < m_iLastCol)
							m_iLastCol = -1;					
					}
					// Moving left: at column 0 it wraps to the previous row's last column, or at
					// row 0 turns right instead.
					if (iCol < m_iLastCol)
					{
						// new column position
						if (iCol == 0 || iCol == iMaxCol+1)
						{
							if (iRow > 0)
							{
								// move to next line
								iNewRow	=	iRow - 1;
								iNewCol	=	iMaxCol;
							}
							else
							{
								iNewCol = iCol + 1;
							}
						}
						else
						{
							iNewCol = iCol - 1;
						}
					}
					else
						if (iCol > m_iLastCol)
					{
						// new column position
						if (iCol == iMaxCol || iCol == -1)
						{
							if (iRow <= iMaxRow + 1)
							{
								// move to next line
								iNewRow	=	iRow + 1;
								iNewCol	=	0;
							}
							else
							{
								iNewCol = iCol - 1;
							}
						}
						else
						{
							iNewCol = iCol + 1;
						}
					}
				}

				// Redirect: record the cell just left and the target row, then re-enter through
				// the CurrentCell setter.
				if ((iRow != iNewRow) || (iCol != iNewCol))
				{
					m_iLastRow		=	iRow;
					m_iLastCol		=	iCol;
					m_iStayAtThisRow		=	iNewRow;
					CurrentCell		=	new DataGridCell(iNewRow, iNewCol);
				}
				else
				{
					// add new line, if invalid position has been called
					bool		bCallBase	=	true;

					// A redirect whose target row differs from the row left behind. If the target
					// is the add-new line (index equal to Rows.Count) and under MaxRowsAllowed,
					// the grid selects it, and tSelect places the cell there 50 ms later;
					// otherwise the cell is moved to the target row in the same column.
					if ((m_iStayAtThisRow != -1) && (m_iStayAtThisRow != m_iLastRow))
					{
						// check, if a new line should be added
						if (m_iStayAtThisRow ==  ((DataTable)DataSource).Rows.Count)
						{
							//added a new row, if allowed
							if (m_iMaxRowsAllowed == -1 || m_iStayAtThisRow < m_iMaxRowsAllowed)
							{
								m_iRowToSelect	=	m_iStayAtThisRow;
								tSelect.Start();
								// force the new line for adding data
								Select(m_iStayAtThisRow);
							}
						}
						else
						{
							// go to next line
							CurrentCell		=	new DataGridCell(m_iStayAtThisRow, iNewCol);
							m_iLastRow		=	m_iStayAtThisRow;
							bCallBase		=	false;
						}
					}
					else
					{
						// With no pending redirect, a change that reports the same cell as before
						// sends the cell to the last data row.
						if ((m_iStayAtThisRow == -1) && (iRow == m_iLastRow) && (iCol == m_iLastCol))
						{
							CurrentCell		=	new DataGridCell(((DataTable)DataSource).Rows.Count-1, iCol);
							bCallBase		=	false;
						}
					}

					// call base
					if (bCallBase)
					{
						// Only accepted cells reach the base grid, so CurrentCellChanged
						// subscribers do not see the intermediate steps; the redirect state is
						// reset here.
						base.OnCurrentCellChanged(e);
						m_iLastRow		=	iRow;
						m_iLastCol		=	iCol;
						m_iStayAtThisRow		=	-1;
					}

				}
			}
			catch
			{
				// On any failure, such as a grid with no table styles, the change is passed to the
				// base grid unfiltered.
				base.OnCurrentCellChanged(e);
			}
		}

		/// <summary>
		/// Applies the header height before the base layout and restarts the debounce timer, so a
		/// burst of layouts ends in one Refresh.
		/// </summary>
		protected override void OnLayout(System.Windows.Forms.LayoutEventArgs levent)
		{
			try
			{
				if (tInitLayout != null)
				{
					tInitLayout.Stop();
					tInitLayout.Start();
				}

				setColumnHeaderSize();

				base.OnLayout (levent);
			}
			catch
			{
			}
		}


		private void tInitLayout_Tick(object sender, EventArgs e)
		{
			// Stopped first, so each burst of layouts produces a single refresh.
			tInitLayout.Stop();
			try
			{
				this.Refresh();
			}
			catch
			{
			}
		}

		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		/// <summary>
		/// Changing it does not repaint; the new column shows at the next paint.
		/// </summary>
		public int RowHeaderColNr
		{
			get
			{
				return m_iColumnNrForRowHeader;
			}
			set
			{
				m_iColumnNrForRowHeader	=	value;
			}
		}

		/// <summary>
		/// The array is held by reference, not copied; its indexes must line up with ErrorListCol
		/// unless that array is empty.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public int[] ErrorListRow
		{
			get
			{
				return m_iaErrorListRow;
			}
			set
			{
				m_iaErrorListRow	=	value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public int[] ErrorListCol
		{
			get
			{
				return m_iaErrorListCol;
			}
			set
			{
				m_iaErrorListCol	=	value;
			}
		}

		/// <summary>
		/// Null turns off the row error icons; cell colouring in MyGetColorRowCol still applies.
		/// </summary>
		public System.Drawing.Icon ErrorIcon
		{
			get
			{
				return m_iconError;
			}
			set
			{
				m_iconError	=	value;
			}
		}

		/// <summary>
		/// Reruns the width distribution from OnResize on demand.
		/// </summary>
		public void ResizeColumns()
		{
			OnResize(new System.EventArgs());
		}

		/// <summary>
		/// True after the last mouse press was a left click on a cell.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool CellSelected
		{
			get
			{
				return m_bCellSelect;
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Line Deleting")]
		[System.ComponentModel.Description("true: All lines can be empty\nfalse: the first line with the value \"NotDeletableValueMin\"\nand the last line with the value \"NotDeletableValueMax\"\nare protected from deleting")]
		public bool AllRowsCanBeEmpty
		{
			get
			{
				return m_bAllRowsCanBeEmpty;
			}
			set
			{
				m_bAllRowsCanBeEmpty	=	value;
			}
		}


		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Line Deleting")]
		[System.ComponentModel.Description("Value to protect the first line")]
		public double NotDeletableValueMin
		{
			get
			{
				return m_dNotDeletableValueMin;
			}
			set
			{
				m_dNotDeletableValueMin	=	value;
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Line Deleting")]
		[System.ComponentModel.Description("Value to protect the last line")]
		public double NotDeletableValueMax
		{
			get
			{
				return m_dNotDeletableValueMax;
			}
			set
			{
				m_dNotDeletableValueMax	=	value;
			}
		}

		/// <summary>
		/// Picks a cell colour, and later rules override earlier ones. White by default, then
		/// GrayText when disabled, then LightGray for a read-only column, then the selection colour
		/// for the current row, then LightCoral for a listed error. Example: the current row listed
		/// in ErrorListRow with an empty ErrorListCol gives LightCoral. If any step throws, the
		/// colour chosen so far is returned.
		/// </summary>
		public System.Drawing.Color MyGetColorRowCol(int row, int col)
		{
			System.Drawing.Color	color	=	System.Drawing.Color.White;

			try
			{
			BindingManagerBase bmb	=	this.BindingContext[this.DataSource, this.DataMember];

			if (!Enabled)
			{
				color = System.Drawing.SystemColors.GrayText;
			}
			if (TableStyles.Contains(DataTableSource.TableName))
			{
				if (TableStyles[DataTableSource.TableName].GridColumnStyles[col].ReadOnly)
					color = System.Drawing.Color.LightGray;
			}
			else
			{
				if (TableStyles[0].GridColumnStyles[col].ReadOnly)
					color = System.Drawing.Color.LightGray;
			}

			if (bmb.Position == row)
			{
				color = this.SelectionBackColor;
			}
			for (int i=0; i<m_iaErrorListRow.Length; i++)
			{
				if (m_iaErrorListRow[i] == row)
				{
					if (m_iaErrorListCol.Length == 0 || m_iaErrorListCol[i] == col)
					{
						color = System.Drawing.Color.LightCoral;
					}
				}
			}
			}
			catch
			{
			}

			m_iLastColoredRow	=	row;
			m_iLastColoredCol	=	col;

			return (color);
		}

		/// <summary>
		/// -1 allows any number. With 10, new-row entry starts only while the target index is below
		/// 10, so at most 10 rows are reached by navigation.
		/// </summary>
		public int MaxRowsAllowed
		{
			get
			{
				return m_iMaxRowsAllowed;
			}
			set
			{
				m_iMaxRowsAllowed		=	value;
			}
		}

		private void tSelect_Tick(object sender, EventArgs e)
		{
			try
			{
				// Stopped before moving the cell, so the selection happens once.
				tSelect.Stop();
				CurrentCell	= new DataGridCell(m_iRowToSelect, 0);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Sees messages for every window on this thread, not just the grid. The key code comes
		/// from wParam with modifier bits masked off. Returning true swallows the message.
		/// </summary>
		public bool PreFilterMessage(ref System.Windows.Forms.Message m)
		{
			System.Windows.Forms.Keys	keyCode = (System.Windows.Forms.Keys)(int)unchecked((long)((ulong)m.WParam)) & System.Windows.Forms.Keys.KeyCode;

			if (m.Msg == WM_LBUTTONDOWN)
			{
				m_bDataGridClicked	=	false;
			}
			if (m.Msg == WM_KEYDOWN)
			{
				if (keyCode == Keys.Delete)
				{
					// Is the control ReadOnly?
					if (TableStyles.Count > 0 && TableStyles[0].ReadOnly && (m.HWnd == this.Handle || m_bDataGridClicked))
						return	true;

					// If the grid has the focus, i.e. any of its controls has the focus.
					if (m.HWnd == this.Handle || m_bDataGridClicked)
					{
						this.DeleteCurrentLine();
						return	true;
					}
				}
			}

			// don't block other windows message
			return false;
		}

		/// <summary>
		/// Raises CurrentLineDeleting, decides whether the current row may go, deletes it, then
		/// always raises CurrentLineDeleted and VerifyAndRefreshData and repaints. Any exception is
		/// traced, and the events after it are skipped.
		/// </summary>
		public void DeleteCurrentLine()
		{
			bool		bDelete		=	true;
			bool		bCanDelete	=	false;

			try
			{
				if (CurrentLineDeleting != null)
				{
					bDelete		=	CurrentLineDeleting(this);
				}

				if (bDelete)
				{
					DataRow					currentRow;
					DataRow					row;
					BindingManagerBase bm	= this.BindingContext[this.DataSource, this.DataMember];

					currentRow	=	((DataRowView)bm.Current).Row;
					// Assumes at least three columns. A row with columns 0, 1 and 2 all null is
					// never deleted, and bCanDelete stays false.
					if (!(currentRow.IsNull(0) && currentRow.IsNull(1)) || !(currentRow.IsNull(2)))
					{
						if (m_bAllRowsCanBeEmpty)
						{
							// Simple - all rows can be empty
							bCanDelete	=	true;
						}
						else
						{
							// Check if the row is a protect row
							if (currentRow[0] is double)
							{
								// Values are compared after rounding to 8 decimals. The first row
								// holding the min value is protected unless the row right after it
								// also holds that value, while any later duplicate may be deleted.
								// Example with min 0 and column 0 = 0, 0, 5: deleting row 0 or row
								// 1 is allowed. With 0, 5 the first row stays.
								if (Math.Round((double)currentRow[0], 8) == Math.Round(m_dNotDeletableValueMin, 8))
								{
									// the first line is to protect
									// look, if a second same value row exists
									int		iPosOld	=	bm.Position;
									int		iPosMem	=	-1;

									// Scanning moves the binding position; it is restored to
									// iPosOld after the scan and after the neighbour check.
									for (int i=0; i<bm.Count; i++)
									{
										bm.Position = i;
										row			=	((DataRowView)bm.Current).Row;
										if (row[0] is double)
										{
											if (Math.Round((double)row[0], 8) == Math.Round(m_dNotDeletableValueMin, 8))
											{
												iPosMem	=	i;
												break;
											}
										}
									}

									bm.Position	=	iPosOld;
									if (bm.Position == iPosMem)
									{
										// there is no second line
										bCanDelete	=	false;
										// Do the second line exists?
										bm.Position++;
										row			=	((DataRowView)bm.Current).Row;
										if (Math.Round((double)row[0], 8) == Math.Round(m_dNotDeletableValueMin, 8))
										{
											// The second line exists, too -> To Protect
											if (bm.Position != iPosOld)
											{
												bCanDelete	=	true;
											}
										}

										bm.Position	=	iPosOld;
									}
									else
									{
										// There exists a second line
										bCanDelete	=	true;
									}
								}
								else
									if (Math.Round((double)currentRow[0], 8) == Math.Round(m_dNotDeletableValueMax, 8))
								{
									// the last line is to protect
									// look, if a second same value row exists
									int		iPosOld	=	bm.Position;
									int		iPosMem	=	-1;

									for (int i=bm.Count-1; i>=0; i--)
									{
										bm.Position = i;
										row			=	((DataRowView)bm.Current).Row;
										if (row[0] is double)
										{
											if (Math.Round((double)row[0], 8) == Math.Round(m_dNotDeletableValueMax, 8))
											{
												iPosMem	=	i;
												break;
											}
										}
									}

									bm.Position	=	iPosOld;
									if (bm.Position == iPosMem)
									{
										// there is no second line
										bCanDelete	=	false;
										// Do the second line exists?
										bm.Position--;
										row			=	((DataRowView)bm.Current).Row;
										if (Math.Round((double)row[0], 8) == Math.Round(m_dNotDeletableValueMax, 8))
										{
											// The second line exists, too -> To Protect
											if (bm.Position != iPosOld)
											{
												bCanDelete	=	true;
											}
										}

										bm.Position	=	iPosOld;
									}
									else
									{
										// There exists a second line
										bCanDelete	=	true;
									}
								}
								else
								{
									// simple value
									bCanDelete	=	true;
								}
							}
							else
							{
								bCanDelete	=	true;
							}
						}
					}

					if (bCanDelete)
					{
						// Marks the row deleted, which raises RowDeleted and its refresh.
						currentRow.Delete();
					}
				}

				if (CurrentLineDeleted != null)
				{
					CurrentLineDeleted(this, bCanDelete);
				}

				if (VerifyAndRefreshData != null)
					VerifyAndRefreshData(this);

				this.Refresh();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("DeleteCurrentLine Error: " + ex.Message, "DataGridWithVertScrollBar");
			}
		}

		[System.ComponentModel.Browsable(false)]
		public DataTable DataTableSource
		{
			get
			{
				return (DataTable)DataSource;
			}
		}

		/// <summary>
		/// Hides the base property so the grid's table-event handlers follow the bound table. The
		/// old table's handlers are removed before the new table's are added, so no table keeps
		/// stale handlers and none is hooked twice.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public object DataSource
		{
			get
			{
				return base.DataSource;
			}
			set
			{
				if (base.DataSource is DataTable)
				{
					(base.DataSource as DataTable).RowChanged	-=	new DataRowChangeEventHandler(DataGridWithVertScrollBar_RowChanged);
					(base.DataSource as DataTable).RowDeleted	-=	new DataRowChangeEventHandler(DataGridWithVertScrollBar_RowDeleted);
				}
				base.DataSource	=	value;
				if (base.DataSource is DataTable)
				{
					(base.DataSource as DataTable).RowChanged	+=	new DataRowChangeEventHandler(DataGridWithVertScrollBar_RowChanged);
					(base.DataSource as DataTable).RowDeleted	+=	new DataRowChangeEventHandler(DataGridWithVertScrollBar_RowDeleted);
				}
			}
		}

		/// <summary>
		/// Deletes a changed row that has no visible value. Each column that is DBNull, or hidden
		/// by a zero-width style at the same index, is subtracted from the value count. Example:
		/// three columns with column 2 hidden and columns 0 and 1 null give 3 − 3 = 0, so the row
		/// is deleted.
		/// </summary>
		private void DataGridWithVertScrollBar_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			GridColumnStylesCollection	cols	=	TableStyles.Count > 0 ? TableStyles[0].GridColumnStyles : null;

			if (TableStyles.Contains(DataTableSource.TableName))
			{
				cols	=	TableStyles[DataTableSource.TableName].GridColumnStyles;
			}

			int								iValues	=	e.Row.ItemArray.Length;

			for (int i=0; i<e.Row.ItemArray.Length; i++)
			{
				if ((e.Row.ItemArray[i] is System.DBNull) || (cols != null && i < cols.Count && cols[i].Width == 0))
					iValues	--;
			}

			if (iValues == 0)
			{
				e.Row.Delete();
				this.Refresh();
			}

			if (VerifyAndRefreshData != null)
				VerifyAndRefreshData(this);

			if (!bNoRefresh)
				this.Refresh();
		}

		/// <summary>
		/// Keeps external checks and the custom painting in step after any row removal.
		/// </summary>
		private void DataGridWithVertScrollBar_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
			if (VerifyAndRefreshData != null)
				VerifyAndRefreshData(this);
			this.Refresh();
		}

		protected override void OnLeave(System.EventArgs e)
		{
			base.OnLeave(e);

			if (VerifyAndRefreshData != null)
				VerifyAndRefreshData(this);

			// The current cell is on the add-new line. If the bound row there has a column-0
			// value, the cell moves to row 1 (or row 0 when at row 0) to leave that line, with
			// bNoRefresh set around the move.
			if (CurrentCell.RowNumber >= DataTableSource.Rows.Count)
			{
				BindingManagerBase bmb	=	this.BindingContext[this.DataSource, this.DataMember];
				if (bmb.Count > 0)
				{
					DataRow					row		=	((DataRowView)bmb.Current).Row;
					if (!row.IsNull(0))
					{
						bNoRefresh	=	true;
						if (CurrentCell.RowNumber == 0)
							CurrentCell = new DataGridCell(1, 0);
						else
							CurrentCell = new DataGridCell(0, 0);
						bNoRefresh	=	false;
					}
				}
			}
		}

		/// <summary>
		/// Order matters: the table is cleared first, then DataTableCleared and
		/// VerifyAndRefreshData are raised, then the grid repaints.
		/// </summary>
		public void ClearData()
		{
			DataTableSource.Clear();
			if (DataTableCleared != null)
				DataTableCleared(this);

			if (VerifyAndRefreshData != null)
				VerifyAndRefreshData(this);

			this.Refresh();
		}

		private void DataGridWithVertScrollBar_Click(object sender, EventArgs e)
		{
			m_bDataGridClicked	=	true;
		}

		/// <summary>
		/// DataGrid has no public setter for its header height. So the private field
		/// headerFontHeight is found by reflection; the new DataGrid only supplies the type, and
		/// ColumnHeaderHeight is written into this grid's field. A negative height is not written,
		/// and if the field does not exist nothing changes.
		/// </summary>
		private void setColumnHeaderSize()
		{
			try
			{
				if (this != null)
				{
					// set Font Height for Header Font with the accessing a protected member field
					DataGrid	o	= new DataGrid();
					System.Reflection.FieldInfo	fi = o.GetType().GetField ("headerFontHeight", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
					if (fi != null)
					{
						int	i = (int)fi.GetValue(this);

						if (ColumnHeaderHeight >= 0)
						{
							fi.SetValue(this, ColumnHeaderHeight);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("setColumnHeaderSize Error: " + ex.Message, "DataGridWithVertScrollBar");
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Layout")]
		[System.ComponentModel.Description("Sets the column header height in pixels")]
		[System.ComponentModel.DefaultValue(13)]
		public int ColumnHeaderHeight
		{
			get
			{
				return iColumnHeaderHeight;
			}
			// Calls OnLayout, which pushes the height into the base grid and schedules the
			// debounced refresh.
			set
			{
				iColumnHeaderHeight	=	value;
				OnLayout(null);
			}
		}

		/// <summary>
		/// Reflects the most recent paint, so it is stale until the grid has painted with the
		/// current styles.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("All Colums are readonly")]
		public bool AllColumnsReadonly
		{
			get
			{
				return bAllColumnsReadonly;
			}
		}

		/// <summary>
		/// Write-only: while true, OnPaint returns at once and the control paints nothing.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Neu zeichnen zulassen?")]
		public bool NoOnPaintRefresh
		{
			set
			{
				m_bNoOnPaintRefresh	=	value;
			}
		}
	}
}
