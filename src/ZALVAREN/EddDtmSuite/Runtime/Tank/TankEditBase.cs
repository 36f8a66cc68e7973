/*
 * Hosts one page of a tank editor as a WinForms control and defines the shared plumbing that every
 * concrete page builds on. Initialize stores the tank, step, picture folder and text provider,
 * then calls the overridable SetMenu and AddInitialization hooks in that order. Pages report
 * edits, menu requests and validity to the host through the OnChanged, OnAction and OnValidation
 * events. GetData returns the same tank object that the page edits.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	/// <summary>
	/// Base class of the tank edit pages.
	/// </summary>
	public class TankEditBase : UserControl, IEditPage
	{
		public delegate void OnChangedEventHandler(object sender);
		public delegate void OnActionEventHandler(object sender,string action);
		public delegate void OnValidationEventHandler(object sender,bool valid);

		/// <summary>
		/// Every Send helper checks for null first, so raising an event with no subscriber does
		/// nothing.
		/// </summary>
		public event OnChangedEventHandler OnChanged ;
		public event OnActionEventHandler OnAction;
		public event OnValidationEventHandler OnValidation;

		private Container components = null;

		protected TankDefinitionBase tank;
		protected AssiStep step;

		protected string picturePath;
		protected string highlight;
		protected TextProvider dictionary;
		protected string label;

		private bool onlySIUnitsAllowed;

		public TankEditBase()
		{
			InitializeComponent();
			highlight="";
			label="";
			onlySIUnitsAllowed=false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.Name = "TankEditBase";
			this.Size = new System.Drawing.Size(624, 204);
		}

		#region EditPage
		/// <summary>
		/// A SimpleLinCurve argument is swapped for a new, empty TankDefinitionSt, so its data is
		/// not carried over. Any other argument must be a TankDefinitionBase or the cast throws.
		/// The fields are assigned before the hooks run so that overrides can use tank, step and
		/// dictionary.
		/// </summary>
		public void Initialize(LinCurveDefinition tank,AssiStep step,string picturePath,TextProvider dictionary)
		{
			if(tank is SimpleLinCurve)
				tank=new TankDefinitionSt();
			this.tank=(TankDefinitionBase)tank;
			this.step=step;
			this.picturePath=picturePath;
			this.dictionary=dictionary;
			SetMenu();
			AddInitialization();
		}
		public string Label { get{return label;} }
		protected void SendOnAction(object sender,string action)
		{
			if(OnAction!=null)
				OnAction(sender,action);
		}
		/// <summary>
		/// By default this asks the host for the standard menu. Pages that need another menu
		/// override it.
		/// </summary>
		protected virtual void SetMenu()
		{
			SendOnAction(this,"StandardMenu");
		}
		public LinCurveDefinition GetData()
		{
			return tank;
		}
		protected virtual void AddInitialization()
		{
		}
		public string Highlight
		{
			set{highlight=value;}
			get{return highlight;}
		}
		/// <summary>
		/// A blank 10×10 bitmap is the placeholder when a page has no picture.
		/// </summary>
		public virtual Bitmap GetBitmap()
		{
			return new Bitmap(10,10);
		}

		/// <summary>
		/// Scales the picture to fit width×height and keeps its aspect ratio. For example, a 10×10
		/// picture in a 200×100 box has ratio 1 &gt; 0.5, so the width becomes 10/10×100 = 100 and
		/// the result is 100×100.
		/// </summary>
		public virtual Bitmap GetBitmap(int width,int height)
		{
			Bitmap pic=GetBitmap();
			// If one side already matches exactly and the other fits, the original bitmap is
			// returned without copying.
			if(pic.Height==height&&pic.Width<=width||pic.Width==width&&pic.Height<=height)
				return pic;
			//proportional
			if(pic.Height / (double)pic.Width> height / (double)width)
			{//hoeher als dargestellt
				width=(int)(pic.Width / (double)pic.Height* height);
			}
			else
			{//breiter als dargestellt
				height=(int)(pic.Height / (double)pic.Width* width);
			}
			Bitmap bmp = new Bitmap(width,height );
			Graphics gr=Graphics.FromImage(bmp);
			gr.DrawImage(pic,new Rectangle(0,0,width,height),new Rectangle(0,0,pic.Width,pic.Height) ,GraphicsUnit.Pixel); 
			return bmp;
		}

		#endregion
		protected void SendOnChanged()
		{
			if(OnChanged!=null)
			{
				OnChanged(this);
			}
		}

		protected void sendOnValidation(bool valid)
		{
			if(OnValidation!=null)
				OnValidation(this,valid);
		}
		/// <summary>
		/// The control's Tag is the key that is looked up in the tank's error list. A control with
		/// no Tag keeps its state and counts as valid. If an error is found, the control is marked
		/// red and its translated message goes into the tooltip.
		/// </summary>
		protected bool setErrorStatus(sgTextBox control)
		{
			bool noError=true;
			if(control.Tag!=null)
			{
				ErrorMessage error=tank.GetError(control.Tag.ToString());
				if(error!=null)
				{
					control.State=State.Error_state;
					control.ToolTipStatus=dictionary.Text(error.MessageText);
					noError=false;
				}
				else
				{
					control.State=State.Valid_state;
					control.ToolTipStatus="";
				}
			}
			return noError;
		}

		public bool OnlySIUnitsAllowed
		{
			set{this.onlySIUnitsAllowed=value;}
			get{return this.onlySIUnitsAllowed;}
		}
	}
}
