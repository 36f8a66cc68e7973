using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
   /// <summary>
   /// base class for all used sub windows
   /// </summary>
   public class SpecialPage : UserControl, IPageInterface, IAssistentButtonsManagement
   {

      /// <summary>
      /// Layout constants in pixels shared by all pages; margins and spacing are applied around
      /// embedded field controls.
      /// </summary>
      public static int FieldsMarginLeft { get { return 16; } }
      public static int FieldsMarginRight { get { return 16; } }
      public static int FieldsMarginTop { get { return 16; } }
      public static int FieldsSpace { get { return 8; } }
      public static int FieldsMaxWidth { get { return 1000; } }

      public static int FieldsHeight { get { return 23; } }

      /// <summary>
      /// Static lower bound used by EmbeddedControlWidth, separate from the per-instance
      /// minimalSize that ResizeEmbeddedControl uses.
      /// </summary>
      public static Size minimumSize = new Size(600, 300);

      protected HelpProvider hp;

      protected EddDtmSuite.Runtime.DeviceDescription.Page pg;

      protected string dtmPath;

      protected IHostInterface host;
      protected Variables.InstanceVariables devData;
      protected ViewSettings viewSettings;

      protected DtmContext context;

      protected EddDtmSuite.Runtime.DeviceDescription.Parameters paramList;

      protected EddDtmSuite.Runtime.DeviceDescription.Treenodes tree;
      protected EddDtmSuite.Runtime.DeviceDescription.Pages pageList;
      protected int blockNo;
      protected EddDtmSuite.Runtime.Text.TextProvider dictionary;
      protected bool locked;

      protected bool assistantMode;
      protected string assistantType;
      private string helpLink;

      /// <summary>
      /// Gets or sets action to set the enabled state of the forwards assistant button
      /// </summary>
      protected Action<bool> setEnableForwardButton;
      /// <summary>
      /// Gets or sets action to set the enabled state of the cancel assistant button
      /// </summary>
      protected Action<bool> setEnableCancelButton;
      /// <summary>
      /// Gets or sets action to set the enabled state of the backwards assistant button
      /// </summary>
      protected Action<bool> setEnableBackButton;

      /// <summary>
      /// Fired when a method that should possibly run asynchronous and provided an OnAsyncActionFinished interface when calling its 'Init' or 'Finished' method has finished executing
      /// <para>
      /// The sender of the event is the method and the arg is the result status of the method
      /// </para>
      /// </summary>
      public event AssistentPageBase.OnAsyncActionFinishedEvent OnAsyncActionFinished;

      /// <summary>
      /// Fired when the view of the assistant is requested to update
      /// </summary>
      public event AssistentPageBase.OnUpdateAssistantViewEvent OnUpdateAssistantView;

      private System.ComponentModel.Container components = null;

      /// <summary>
      /// Per-page minimum size exposed through MinimalSize; derived pages may raise its height (see
      /// setMinimalEditAreaHeight).
      /// </summary>
      protected System.Drawing.Size minimalSize = new System.Drawing.Size(600, 300);

      /// <summary>
      /// CTOR
      /// </summary>
      public SpecialPage()
      {
         // Creates a default context so members that read context work before InitPage supplies
         // the real one.
         InitializeComponent();

         // Add any constructor code after InitializeComponent call
         context = new DtmContext();
         locked = false;

         // The help provider is created once here and reconfigured on every InitPage and language
         // change.
         hp = new HelpProvider();
         helpLink = "";
      }

      /// <summary>
      /// Release all allocated resources
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing) { if (components != null) components.Dispose(); }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Designer- generated code .
      /// Do not change the contents of this method with the
      /// code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.Name = "SpecialPage";
         this.Size = new System.Drawing.Size(512, 296);
      }

      /// <summary>
      /// this function must be called when the sub window is in the edit parent window visible
      /// for initialisation of the parameter window.
      /// </summary>
      ///
      /// <param name="context">Context of the DTM</param>
      /// <param name="paramList">List of all parameters used inside the page</param>
      /// <param name="Pg">XML node of the page</param>
      /// <param name="Host">Reference to the interface of the host</param>
      /// <param name="DevData">Bus variable buffer</param>
      /// <param name="settings">View settings</param>
      /// <param name="blockNo">block No. of the related block</param>
      /// <param name="dictionary">Text-Provider</param>
      /// <returns>
      /// successful operation
      /// </returns>
      public bool InitPage(DtmContext context, EddDtmSuite.Runtime.DeviceDescription.Parameters paramList, EddDtmSuite.Runtime.DeviceDescription.Page Pg, IHostInterface Host, Variables.InstanceVariables DevData, ViewSettings settings, int blockNo, EddDtmSuite.Runtime.Text.TextProvider dictionary)
      {
         // All references are stored before the page null check, so they are already set even when
         // InitPage returns false.
         host = Host;
         dtmPath = context.DtmPath;
         pg = Pg;
         devData = DevData;
         viewSettings = settings;
         this.paramList = paramList;
         this.context = context;
         this.blockNo = blockNo;
         this.dictionary = dictionary;
         // Assistant mode and type are read from the host on each InitPage, so a page reused in
         // another host picks up that host's mode.
         assistantMode = Host.AssistantMode();
         assistantType = Host.AssistantType();

         // Without a page description there is no property list for help or validation, so
         // initialisation stops here.
         if (Pg == null) { return false; } // if page is not valid -> exit

         // The help file is chosen per language; OnLanguageChanged repeats this step when the
         // language switches.
         hp.HelpNamespace = context.GetHelpFile(dictionary.CurrentLanguage.ToString());

         hp.SetHelpNavigator(this, HelpNavigator.Topic);

         // help link computed depending on help mode
         // Rem - special pages exists in UIDs and in the documentation
         // Rem 2 - help for the UIDs existing in new structure.
         // Rem 3 - help for docuemnts not foreseen.

         // if <HelpLink> property is set, we take it, else this is determined by page name.
         EddDtmSuite.Runtime.DeviceDescription.ElementProperty help = Pg.PropertyList.GetItemByName("HelpLink");

         if (help != null)
         {
            // An explicit HelpLink property is evaluated against the current device data and gets
            // ".html" appended, e.g. "Setup" becomes "Setup.html".
            helpLink = help.GetValue(context, devData, dictionary, "", blockNo, paramList).ToString() + ".html";
            hp.SetHelpKeyword(this, helpLink);
            // Help is shown only when the context enables private dialogs.
            hp.SetShowHelp(this, context.PrivateDialogEnabled);
         }
         else {
            // Without HelpLink the topic is derived from the page name, e.g. page "Display" gives
            // "Display.html".
            helpLink = Pg.Name + ".html";
            if (Pg.OnlineHelpMode == EddDtmSuite.Runtime.DeviceDescription.Page.HelpMode.NoHelp )
            {
               // Pages whose help is not foreseen get an empty keyword, so no topic is linked.
               helpLink = "";
            }

            hp.SetHelpKeyword(this, helpLink);
            hp.SetShowHelp(this, context.PrivateDialogEnabled);
         }

         try
         {
            // Derived initialisation runs last, after help is set up; any exception it throws is
            // logged and reported as a failed InitPage instead of propagating.
            return AddInitialisation();
         }
         catch (Exception e)
         {
            System.Diagnostics.Debug.WriteLine("InitPage() failed:" + e.ToString(), "DTM SpecialPage");
            return false;
         }
      }


      /// <summary>
      /// the current page will be deselected.
      /// please do not use me direct. use <see cref="EDDEditWindow.InitDialogPage"/> instead.
      /// </summary>
      public virtual void Release()
      {
         // Dropping host, page and data references makes the null-conditional calls to host below
         // do nothing after release.
         host = null;
         pg = null;
         devData = null;        //!< Reference to parameter buffer

         // The assistant button callbacks are cleared so a released page can no longer change the
         // wizard buttons.
         setEnableForwardButton = null;
         setEnableBackButton = null;
         setEnableCancelButton = null;
      }

      /// <summary>
      /// Called when a parameter has been changed at any position. 
      /// </summary>
      public virtual void OnParameterChanged()
      {
      }

      /// <summary>
      /// the view settings has been changed by the user or by another page.
      /// </summary>
      /// <param name="newSettings">the changed view settings</param>
      public void OnViewSettingsChanged(ViewSettings newSettings)
      {
         viewSettings = newSettings;
         onViewSettingsChanged();
      }

      /// <summary>
      /// Used by FDT to fetch the return data of the standard message boxes it invoked
      /// </summary>
      /// <param name="messageType">Type of message</param>
      /// <param name="messageData">Data of return object</param>
      /// <returns></returns>
      public virtual string ServiceCallback(string messageType, CommServiceResult messageData)
      {
         // Returns "1" by default; derived pages override this to handle the returned message box
         // data.
         return "1";
      }

      /// <summary>
      /// Called when new data shall be received by the page
      /// </summary>
      public virtual string CallbackMessage(string messageType, object messageData)
      {
         return "1";
      }

      /// <summary>
      /// Called from DTM-Host when Apply operation has been executed
      /// </summary>
      /// <returns></returns>
      public bool OnApply()
      {
         // The derived page applies its changes first; the device validation function only runs if
         // that step succeeded.
         bool result = onApply();

         if (result)
         {
            Runtime.DtmLibrary.DtmMethodArgument methodArgument = new Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
            Runtime.DtmLibrary.DtmMethodsBase dtmMethodsBase = Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // The validation function is optional; pages without the ValidationFunction property
            // keep the result of onApply.
            if (pg.PropertyList.GetItemByName("ValidationFunction") is EddDtmSuite.Runtime.DeviceDescription.ElementPropertyMethod page_Method)
            {
               // The validation result replaces the onApply result, so a failing check makes the
               // whole apply return false.
               result = (bool)dtmMethodsBase.InvokeFunction(page_Method.Function, methodArgument, true);

               // On failure the function's output parameter is shown to the user in an info box.
               if (!result) { methodArgument.Context.SpecificFunctionContext.FdtInfoBox(methodArgument.OutParameter); }

            }
         }

         return result;
      }

      /// <summary>
      /// used to fetch the status - changed flag
      /// </summary>
      public virtual void OnParameterStatusChanged()
      {
      }

      /// <summary>
      /// Called by host environment when any online functions performed. The page may 
      /// update the parameter values here.
      /// if needed in a page, override
      /// </summary>
      /// <param name="commJob">Identification of the communication job</param>
      /// Only information about completeness is given, do not provide status or error information

      public virtual void OnCommunicationActive(int commJob)
      {
      }

      /// <summary>
      /// Changing this does not notify the host by itself; OnMinimalSizeChanged must be called
      /// afterwards.
      /// </summary>
      public System.Drawing.Size MinimalSize { get => minimalSize; set => minimalSize = value; }

      /// <summary>
      /// Gets or sets Locked state of the page
      /// </summary>
      public bool Lock
      {
         get { return locked; }
         // setLock is called only on a real change, so setting the same state twice does not
         // trigger it again.
         set { if (locked != value) { locked = value; setLock(value); } }
      }

      /// <summary>
      /// Called when current language is changed
      /// </summary>
      /// <param name="dictionary">New dictionary with text</param>
      public virtual void OnLanguageChanged(EddDtmSuite.Runtime.Text.TextProvider dictionary)
      {
         this.dictionary = dictionary;
         // The help file is switched to the new language; the page keyword stays unless a HelpLink
         // property exists.
         hp.HelpNamespace = context.GetHelpFile(dictionary.CurrentLanguage.ToString());

         hp.SetHelpNavigator(this, HelpNavigator.Topic);

         // help link computed depending on help mode
         // Rem - special pages exists in UIDs and in the documentation
         // Rem 2 - help for the UIDs existing in new structure.
         // Rem 3 - help for docuemnts not foreseen.

         // <HelpLink>property is set, we take it, else this is determined by page name.
         EddDtmSuite.Runtime.DeviceDescription.ElementProperty help = pg.PropertyList.GetItemByName("HelpLink");
         if (help != null)
         {
            // The HelpLink value is re-evaluated here because it may depend on the language text.
            hp.SetHelpKeyword(this, help.GetValue(context, devData, dictionary, "", blockNo, paramList).ToString() + ".html");
            hp.SetShowHelp(this, context.PrivateDialogEnabled);
         }
      }
      /// <summary>
      /// Called from DTM-Host when online or offline 
      /// </summary>
      public virtual void OnOnlineStateChanged()
      {
      }


      /// <summary>
      /// Called when an asynchronous call has been started by 'StartAsynchronousActon'
      /// Based on this state, the tools buttons should be disabled for the standard dialog buttons, otherwise the host would
      /// try to discard the asynchronous operation. This cannot be done in an saved way
      /// </summary>
      /// <returns>True if there is an asynchronous call</returns>
      public virtual bool StartAsynchronousAction()
      {
         return false;
      }


      /// <summary>
      /// Called when an asynchronous call has been started by 'StartAsynchronousAction'
      /// Based on this state, the tools buttons should be disabled for the standard dialog buttons,
      /// otherwise the host would try to discard the asynchronous operation. This cannot be done in an saved way
      /// </summary>
      /// <param name="info">Additional information which action is called</param>
      /// <returns>True if there is an asynchronous call</returns>
      public virtual bool StartAsynchronousAction(string info)
      {
         return false;
      }

      /// <summary>
      /// Add any tasks to do at the end of the page initialisation.
      /// </summary>
      /// <returns>True if the initialisation was successful</returns>
      protected virtual bool AddInitialisation()
      {
         return true;
      }

      /// <summary>
      /// Obtain reference to Tree nodes collection.
      /// </summary>
      /// <param name="tree">Reference to tree</param>
      public void SetTreeNodes(EddDtmSuite.Runtime.DeviceDescription.Treenodes tree)
      {
         this.tree = tree;
      }

      /// <summary>
      /// Obtain reference to Pages root node
      /// </summary>
      /// <param name="pgs">Reference to pages which are defined in device description.</param>
      public void SetPages(EddDtmSuite.Runtime.DeviceDescription.Pages pgs)
      {
         pageList = pgs;
      }

      /// <summary>
      /// Assigns the page help topic to every child control, recursing so nested controls inside
      /// panels get it too.
      /// </summary>
      protected virtual void setHelpId(Control.ControlCollection comp)
      {
         foreach (Control co in comp)
         {
            hp.SetHelpNavigator(co, HelpNavigator.Topic);
            hp.SetHelpKeyword(co, helpLink);
            hp.SetShowHelp(co, context.PrivateDialogEnabled);
            // Recursion covers containers at any depth.
            if (co.Controls != null) setHelpId(co.Controls);
         }
      }

      /// <summary>
      /// Called when new lock state has been set.
      /// </summary>
      /// <param name="lockState">New state</param>
      protected virtual void setLock(bool lockState)
      {
      }


      /// <summary>
      /// A view settings object has been changed by the user or another page.
      /// This method is a virtual function which is to be called by ViewSettings system and may be overridden.
      /// </summary>
      ///
      protected virtual void onViewSettingsChanged()
      {
      }

      /// <summary>
      /// This method actually applies the parameter changes.
      /// It is automatically called from DTM - Host.
      /// </summary>
      ///
      /// <returns>False if the changes could not be applied for any reason. If something went wrong, NO changes should be applied</returns>
      protected virtual bool onApply()
      {
         // Rem: do nothing here if parameters are changed interactively by the user.
         // called by dtm system after the user has pressed "OK" or "Apply".
         return true;
      }


      /// <summary>
      /// Called when a parameter has been changed at any position. 
      /// </summary>
      /// <param name="treeUpdateRequired">when set, tree - view and edit pane must be informed for update of the current item.</param>
      protected void OnParameterChanged(bool treeUpdateRequired)
      {
         // Null-conditional so calls after Release are silently ignored.
         host?.OnParameterChanged(treeUpdateRequired);
      }

      /// <summary>
      /// Execute all actions in an actions packet .
      /// </summary>
      ///
      /// <param name="actionType">Type of action to perform (refers to Drag methods)</param>
      /// <param name="actionData">Related arguments for method</param>
      ///
      /// <returns>
      /// successful operation
      /// </returns>
      protected string DoActions(string actionType, string actionData)
      {
         // Without a host, "0" is returned to signal that no action was performed.
         if (host != null)
            return host.DoActions(actionType, actionData);
         else
            return "0";
      }

      /// <summary>
      /// Unlike the overload above, this one requires a host to be set.
      /// </summary>
      protected string DoActions(string actionType, string actionData, int blockNo)
      {
         return host.DoActions(actionType, actionData, blockNo);
      }

      /// <summary>
      /// Called when minimal size has been changed
      /// </summary>
      protected void OnMinimalSizeChanged()
      {
         // Lets the host re-layout after minimalSize has been changed.
         host?.OnMinimalSizeChanged();
      }

      /// <summary>
      /// Starts a communication job defined by the job request data
      /// </summary>
      /// <param name="rd"></param>
      /// <returns>True if successfully</returns>
      protected bool StartCommJob(JobRequestData rd)
      {
         return host.StartCommJob(rd);
      }

      /// <summary>
      /// Gets the online device data object.
      /// </summary>
      /// <returns>Online device data</returns>
      protected Variables.InstanceVariables GetOnlineDeviceData()
      {
         return host.GetOnlineDeviceData();
      }

      /// <summary>
      /// Local handler used to fire <see cref="OnAsyncActionFinished"/> event, since an event can't be directly fired only from its declaring class
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="success"></param>
      protected void onAsyncActionFinished(object sender, bool success)
      {
         // Null-conditional, so firing with no subscribers does nothing.
         OnAsyncActionFinished?.Invoke(sender, success);
      }

      /// <summary>
      /// Local handler used to fire <see cref="OnUpdateAssistantView"/> event
      /// </summary>
      protected void onUpdateAssistantView()
      {
         OnUpdateAssistantView?.Invoke();
      }

      /// <summary>
      /// virtual property for pictures in edit page area
      /// override this in derived classes when needed
      /// </summary>
      public virtual bool ShowPictureArea { set { } }
      /// <summary>
      /// Draws a 1-pixel line slightly lighter than the background that fades in over 40 pixels at
      /// each end and is solid in between.
      /// </summary>
      protected void DrawHorizontalHelpLine(object sender, PaintEventArgs e, int iLeft, int iRight, int iBottom)
      {
         // Width includes both end points, e.g. left 16 and right 416 give 401 pixels.
         Rectangle linerect = new Rectangle(iLeft, iBottom, iRight - iLeft + 1, 1);
         float liftoffwidth = 40;
         // Fraction of the width used by each fade, e.g. 40 / 401 ≈ 0.0998; widths under 80 pixels
         // make the two fades overlap.
         float rel = liftoffwidth / linerect.Width;
         int liftoffcolor = 15;

         Color bg = this.BackColor;

         // Each channel is raised by 15 and capped at 255, e.g. 250 becomes 255 rather than 265.
         int r = bg.R + liftoffcolor;
         int gr = bg.G + liftoffcolor;
         int b = bg.B + liftoffcolor;
         r = r < 256 ? r : 255;
         gr = gr < 256 ? gr : 255;
         b = b < 256 ? b : 255;

         bg = Color.FromArgb(r, gr, b);

         LinearGradientBrush aBrush = new LinearGradientBrush(linerect, Color.Transparent, bg, LinearGradientMode.Horizontal);

         // Blend factors go 0 to 1 at the left fade, stay 1, then drop back to 0 at the right
         // fade.
         float[] factors = { 0.0f, 1.0f, 1.0f, 0.0f };
         float[] positions = { 0.0f, rel, 1.0f - rel, 1.0f };

         Blend blend = new Blend();
         blend.Factors = factors;
         blend.Positions = positions;
         aBrush.Blend = blend;

         e.Graphics.FillRectangle(aBrush, linerect);
      }

      /// <summary>
      /// Clamps the parent width between minimalSize.Width and FieldsMaxWidth and then subtracts
      /// both margins, e.g. 500 gives 600 - 32 = 568 and 1200 gives 1000 - 32 = 968.
      /// </summary>
      protected void ResizeEmbeddedControl(Control sg, int parentWidth)
      {
         int width = parentWidth;
         if (width < minimalSize.Width)
         {
            width = minimalSize.Width;
         }

         if (width > FieldsMaxWidth)
         {
            width = FieldsMaxWidth;
         }

         sg.Left = FieldsMarginLeft;
         sg.Width = width - FieldsMarginLeft - FieldsMarginRight;
      }

      /// <summary>
      /// Same clamp as ResizeEmbeddedControl but uses the static minimumSize and returns the width
      /// without subtracting the margins, e.g. 500 gives 600.
      /// </summary>
      public static int EmbeddedControlWidth(int parentWidth)
      {
         int width = parentWidth;
         if (width < minimumSize.Width)
         {
            width = minimumSize.Width;
         }

         if (width > FieldsMaxWidth)
         {
            width = FieldsMaxWidth;
         }
         return width;
      }

      /// <summary>
      /// Initializes assistent buttons management
      /// </summary>
      /// <param name="setEnableForwardButton">Action to set the enabled state of the forwards assistant button</param>
      /// <param name="setEnableCancelButton">Action to set the enabled state of the cancel assistant button</param>
      /// <param name="setEnableBackButton">Action to set the enabled state of the backwards assistant button</param>
      public void InitializeAssistentButtonsManagement(Action<bool> setEnableForwardButton, Action<bool> setEnableCancelButton, Action<bool> setEnableBackButton)
      {
         // Null actions are stored as given; callers of these fields must check for null, since
         // Release also clears them.
         this.setEnableForwardButton = setEnableForwardButton;
         this.setEnableCancelButton = setEnableCancelButton;
         this.setEnableBackButton = setEnableBackButton;
      }
   }
}
