/*
 * Wraps text box, dropdown and checkbox controls so that each is driven by an
 * AssistentControlHelper bound to one parameter; a label variant tracks only its text and
 * visibility. Initialize creates the helper, so it must run before most other members. It
 * evaluates visibility, runs the pre-edit action only when visible, and then loads state, value
 * and status. UpdateValue repeats the load without the pre-edit action, and OnValueChanged writes
 * user input through the helper and recomputes status. UpdateState resets the state to Normal
 * first, because UpdateStatus leaves unmodified parameters as they are.
 */
using System.Collections.Generic;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using ZALVAREN.EddDtmSuite.sgControls;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	public class sgTextBoxAssistent : sgTextBox , ISgControlHelper
	{
		private AssistentControlHelper helper;

		public void Initialize(string parameter, DtmMethodArgument arg)
		{
			helper = new AssistentControlHelper(parameter, arg);

			bool visible = helper.IsVisible();
			// Runs before any value is read, and only for a visible parameter.
			if (visible) helper.PreEditAction();
			this.Visible = visible;

			this.Enabled = helper.IsEnabled();
			this.Format = helper.GetFormat();
			this.FormatInfo = helper.GetFormatInfo();
			this.CurrentValue = helper.GetValue();
			this.CurrentUnit = helper.GetUnit();

			// Status is computed after the value and format are set, because UpdateStatus
			// validates the control's current input.
			helper.UpdateStatus(this);

			this.RecalcLayout();   
		}

		public void UpdateValue()
		{
			bool visible = helper.IsVisible();
			this.Visible = visible;
			this.Enabled = helper.IsEnabled();
			this.Format = helper.GetFormat();
			this.FormatInfo = helper.GetFormatInfo();
			this.CurrentValue = helper.GetValue();
			this.CurrentUnit = helper.GetUnit();
			helper.UpdateStatus(this);
		}

		public void OnValueChanged()  // means ontextboxchange ...
		{
            helper.OnValueChanged(this);
			// Status is recomputed after the write so that the state reflects the variable's new
			// Modified flag and status.
			helper.UpdateStatus(this);
		}

		public void ResetStatus()
		{
			this.State = sgControls.State.Normal;
		}

		public void UpdateState()
		{
			ResetStatus();
			helper.UpdateStatus(this);
		}

		public string ParameterId
		{
			// Null before Initialize has created the helper.
			get { return helper?.ParameterId; }
		}

        public bool IsVisible
        {
            get
            {
                return helper.IsVisible();
            }
        }

        #region ISgControlHelper Members

        int  ISgControlHelper.Left 
        { 
            get { return Left;}
            set { Left = value;}
        }

        int ISgControlHelper.Width 
        { 
            get { return Width; }
            set { Width = value;}
        }

        int ISgControlHelper.Top 
        { 
            get { return Top; }
            set { Top = value; }
        }

        int ISgControlHelper.Height 
        { 
            get { return Height; }
            set { Height = value; }
        }

        #endregion

    }

	public class sgDropdownListAssistent : sgDropdownList, ISgControlHelper
	{
		private AssistentControlHelper helper = null;
		/// <summary>
		/// Cached visibility; IsVisible returns this cache instead of evaluating the helper again,
		/// as the text box does.
		/// </summary>
		private bool isVisible;

		public void Initialize(string parameter, DtmMethodArgument arg)
		{
			helper = new AssistentControlHelper(parameter, arg);

			bool visible = helper.IsVisible();
			if (visible) helper.PreEditAction();
			this.Visible = visible;
			this.isVisible = visible;

			int selectedId = helper.GetValueId();
			// ListFunction, when set by the caller, overrides the definition's list function.
			helper.PopulateListItems(this, selectedId, ListFunction);
			helper.UpdateStatus(this);

            // The current item is looked up by its id as text; when that item is disabled, the
            // control is disabled as well. This requires the list function to have returned a
            // list.
            SelctionListItem item = helper.List.Items[(this.CurrentValueId).ToString()];

            if (item != null)
            {
                this.Enabled = helper.IsEnabled() && item.Enabled;
            }
            else
            {
                this.Enabled = helper.IsEnabled();
            }

            this.RecalcLayout();
		}

		public void UpdateLabel()
		{
			this.Label = helper.GetLabel("");
		}

        public bool IsVisible
        {
            get { return isVisible; }
            set {
                isVisible = value;
                this.Visible = value;
            }
        }
		
		public void UpdateValue()
		{
			bool visible = helper.IsVisible();
			this.Visible = visible;
			this.isVisible = visible;
			this.Enabled = helper.IsEnabled();
			int selectedId = helper.GetValueId();
			helper.PopulateListItems(this, selectedId, ListFunction);
			helper.UpdateStatus(this);
            SelctionListItem item = helper.List.Items[(this.CurrentValueId).ToString()];

            if (item != null)
            {
                this.Enabled = helper.IsEnabled() && item.Enabled;
            }
            else
            {
                this.Enabled = helper.IsEnabled();
            }
		}

		public void OnValueChanged()
		{
			helper.OnValueIdChanged(this);
			helper.UpdateStatus(this);
		}

		public void ResetStatus()
		{
			this.State = sgControls.State.Normal;
		}

		public void UpdateState()
		{
			ResetStatus();
			helper.UpdateStatus(this);
		}

		public string ParameterId
		{
			get { return helper?.ParameterId; }
		}

		/// <summary>
		/// Optional list function to set before Initialize; null lets the helper use the
		/// definition's ListFunction.
		/// </summary>
		public ElementPropertyMethod ListFunction = null;

		#region ISgControlHelper Members

		int ISgControlHelper.Left
		{
			get { return Left; }
			set { Left = value; }
		}

		int ISgControlHelper.Width
		{
			get { return Width; }
			set { Width = value; }
		}

		int ISgControlHelper.Top
		{
			get { return Top; }
			set { Top = value; }
		}

		int ISgControlHelper.Height
		{
			get { return Height; }
			set { Height = value; }
		}
		#endregion
	}

	public class sgCheckboxAssistent : sgCheckbox, ISgControlHelper
	{
		private AssistentControlHelper helper = null;

		public void Initialize(string parameter, DtmMethodArgument arg)
		{
			helper = new AssistentControlHelper(parameter, arg);
			bool visible = helper.IsVisible();
			if (visible) helper.PreEditAction();
			this.Visible = visible;
            this.Enabled = helper.IsEnabled();
            // Checked unless the formatted value is exactly "0".
            this.CurrentValue = helper.GetValue() != "0";
			helper.UpdateStatus(this);

		}

		public void UpdateLabel()
		{
			this.Label = helper.GetLabel("");
		}
		
		public void UpdateValue()
		{
			bool visible = helper.IsVisible();
			this.Visible = visible;
			this.Enabled = helper.IsEnabled();
			// Here the raw integer is read instead of the formatted text, so any nonzero value
			// checks the box.
			this.CurrentValue = helper.GetIntValue() != 0;
			helper.UpdateStatus(this);

		}

		public bool IsVisible
		{
            get { return helper.IsVisible(); }
		}

		public void ResetStatus()
		{
			this.State = sgControls.State.Normal;
		}

		public void OnValueChanged()
		{
			helper.OnValueChanged(this);
			helper.UpdateStatus(this);
		}

		public void UpdateState()
		{
			ResetStatus();
			helper.UpdateStatus(this);
		}

		public string ParameterId
		{
			get { return helper?.ParameterId; }
		}

		#region ISgControlHelper Members

		int ISgControlHelper.Left
		{
			get { return Left; }
			set { Left = value; }
		}

		int ISgControlHelper.Width
		{
			get { return Width; }
			set { Width = value; }
		}

		int ISgControlHelper.Top
		{
			get { return Top; }
			set { Top = value; }
		}

		int ISgControlHelper.Height
		{
			get { return Height; }
			set { Height = value; }
		}
		#endregion
	}

	public class sgLabelAssistent : sgLabel, ISgControlHelper
	{
		private bool isVisible;

		/// <summary>
		/// Starts visible; this label has no helper and changes visibility only through IsVisible.
		/// </summary>
		public sgLabelAssistent()
		{
			this.isVisible = true;
			this.Visible = true;
		}

		public void UpdateLabel(string label)
		{
			this.Label = label;
		}

        public bool IsVisible
        {
            get { return isVisible; }
            set {
                isVisible = value;
                this.Visible = value;
            }
        }

		#region ISgControlHelper Members

		int ISgControlHelper.Left
		{
			get { return Left; }
			set { Left = value; }
		}

		int ISgControlHelper.Width
		{
			get { return Width; }
			set { Width = value; }
		}

		int ISgControlHelper.Top
		{
			get { return Top; }
			set { Top = value; }
		}

		int ISgControlHelper.Height
		{
			get { return Height; }
			set { Height = value; }
		}
		#endregion
	}
}
