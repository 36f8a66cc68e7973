/*
 * Supplies the device-specific functions of the partial P3Functions class, each marked with
 * DtmFunction and reaching all its data through the DtmMethodArgument it receives, so the class
 * keeps no fields of its own. Boolean predicates decide whether pages, notes and fields are
 * enabled or visible, from the runtime context (communication, lock state, connection,
 * synchronized mode) and from named instance variables. Post-read and post-edit handlers convert
 * between raw device values and display values in both directions. The rest build selection lists
 * from dictionary texts. Several predicates are chained, so changing one also changes every
 * function that calls it.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3Functions : DtmMethodsBase
    {
        [DtmFunction("Gerät im nicht gesperrten, oder gesperrten und noch nicht verifizierten Zustand")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool SilDeviceNotVerified(DtmMethodArgument arg)
        {
            // Only a device whose OnlineInfo.SilDevice equals exactly 1 can be in the unlocked or
            // awaiting-verification state; every other value falls to false.
            if (arg.Context.OnlineInfo.SilDevice == 1)
            {
                // synchronizedmode
                if (arg.Context.SynchronizedModeActive)
                {
                    // Because && binds tighter than ||, this reads as (communication and unlocked)
                    // or (communication and lock state verifySIL). In synchronized mode the device
                    // connection is not checked.
                    return ((arg.Context.CommunicationPossible) && (arg.Context.DeviceUnLocked) || ((arg.Context.CommunicationPossible) && (arg.Context.OnlineInfo.LockState == DeviceLockStates.verifySIL)));
                }
                else
                {
                    // online
                    return ((arg.Context.CommunicationPossible) && (arg.Context.DeviceUnLocked) && (arg.Context.OnlineInfo.IsDeviceConnected)) || ((arg.Context.CommunicationPossible) && (arg.Context.OnlineInfo.LockState == DeviceLockStates.verifySIL) && (arg.Context.OnlineInfo.IsDeviceConnected));
                }
            }
            else
            {
                // A non-SIL device is never reported as unverified, even if it is unlocked.
                return false; 
            }
        }

        /// <summary>
        /// Allows changes only when communication is possible, the device is unlocked and the
        /// ApprovalSil variable is 0. The online path also requires a connected device. The
        /// variable is read without a null check, so it must exist for every device using this
        /// function.
        /// </summary>
        [DtmFunction()]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions()]
        public bool DeviceNotLocked(DtmMethodArgument arg)
        {
            // synchronized mode: 
            if(arg.Context.SynchronizedModeActive)
                return (arg.Context.CommunicationPossible) && (arg.Context.DeviceUnLocked) && (arg.Variables.GetVariable("ApprovalSil").ValueInt == 0);

            // This is the online path. It has the same three conditions as synchronized mode plus
            // IsDeviceConnected, so an offline device is reported as locked.
            return (arg.Context.CommunicationPossible) && (arg.Context.DeviceUnLocked) && (arg.Variables.GetVariable("ApprovalSil").ValueInt == 0) && (arg.Context.OnlineInfo.IsDeviceConnected);
        }

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        public bool DeviceLockedForVerify(DtmMethodArgument arg)
        {
            // Unlike SilDeviceNotVerified, this checks neither the SilDevice flag nor the
            // connection, only communication and the verifySIL lock state.
            return (arg.Context.CommunicationPossible) && (arg.Context.OnlineInfo.LockState == DeviceLockStates.verifySIL);
        }

        /// <summary>
        /// Builds one line of slash-prefixed key/value pairs, each followed by a single space, for
        /// the key storage. Only the parameter protection state depends on the device.
        /// </summary>
        [DtmFunction("String für KeyStorage Status Zugriffschutz vorbereiten")]
        [UsedVariables("Serialnumber,DeviceName,DeviceTag")]
        [UsedFunctions()]
        public override string GetKeyStorageProtectionStates(DtmMethodArgument arg)
        {
            // The parameter protection state is 1 when DeviceLocked reports a lock, otherwise 3.
            // The other two protection states are written as fixed values.
            int pState = 0;

            if (DeviceLocked(arg))
                pState = 1;
            else
                pState = 3;

            // Each fragment ends with a space, so the result carries a trailing space, and a
            // consumer that splits on spaces sees an empty last token.
            string rc = "";
            rc += string.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
            // The device name goes inside double quotes exactly as read, while the tag on the next
            // line is HTML-encoded first. For example, a tag of A"B becomes /DeviceTag "A&quot;B",
            // which keeps the quotes around the value balanced.
            rc += string.Format("/DeviceName \"{0}\" ", arg.Variables.GetVariable("DeviceName").ValueStr);
            rc += string.Format("/DeviceTag \"{0}\" ", System.Web.HttpUtility.HtmlEncode(arg.Variables.GetVariable("DeviceTag").ValueStr));
            // Bluetooth protection is always reported as 1 and TCP/IP protection as 3, whatever
            // the device state.
            rc += string.Format("/BluetoothProtectionState {0} ", 1);
            rc += string.Format("/ParameterProtectionState {0} ", pState);
            rc += string.Format("/TcpIpProtectionState {0} ", 3);
            return rc;
        }


        /// <summary>
        /// Returns false only when all three hold: DeviceLocked is true, the
        /// ParameterizationState_ConnectionState variable exists, and its value is 1. A missing
        /// variable or any other value leaves editing enabled.
        /// </summary>
        [DtmFunction("Änderungen über verschiedene Kommunikationskanäle sollen nicht zeitgleich möglich sein")]
        [UsedVariables("ParameterizationState_ConnectionState")]
        [UsedFunctions("DeviceLocked")]
        public bool DeviceLockedEnabled(DtmMethodArgument arg)
        {
            if (DeviceLocked(arg))
            {
                // The null check lets devices without this variable use the function. GetVariable
                // is then called a second time for the value.
                if (arg.Variables.GetVariable("ParameterizationState_ConnectionState") != null)
                {
                    if (arg.Variables.GetVariable("ParameterizationState_ConnectionState").ValueInt == 1)
                        return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Shows the note whenever the connection-state variable exists and equals 1. It ignores
        /// DeviceLocked, so the note can appear while DeviceLockedEnabled still returns true.
        /// </summary>
        [DtmFunction("Info anzeigen, wenn das Gerät schon über einen anderen Kommunikationskanal belegt ist")]
        [UsedVariables("ParameterizationState_ConnectionState")]
        [UsedFunctions()]
        public bool DeviceLockedNoteVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ParameterizationState_ConnectionState") != null)
            {
                if (arg.Variables.GetVariable("ParameterizationState_ConnectionState").ValueInt == 1)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Visibility depends only on the device type id of the context, passed to
        /// IsProfinetDevice, and not on any instance variable.
        /// </summary>
        [DtmFunction("Info anzeigen, wenn das Gerät den Wert in UTC-Zeit ausgibt")]
        [UsedVariables()]
        [UsedFunctions("IsProfinetDevice")]
        public bool IsUtcTimeVisible(DtmMethodArgument arg)
        {
            return IsProfinetDevice(arg.Context.DeviceTypeId);
        }


        /// <summary>
        /// Exact complement of IsUtcTimeVisible, so the UTC text and the device-time text are never
        /// shown together.
        /// </summary>
        [DtmFunction("Info nicht anzeigen, wenn das Gerät den Wert in UTC-Zeit ausgibt")]
        [UsedVariables()]
        [UsedFunctions("IsUtcTimeVisible")]
        public bool IsNotUtcTimeVisible(DtmMethodArgument arg)
        {
            return !IsUtcTimeVisible(arg);
        }


        /// <summary>
        /// Returns the same value as IsUtcTimeVisible; true selects the UTC presentation of the
        /// last modification date.
        /// </summary>
        [DtmFunction("Anzeige der letzten Änderung als UTC-Zeit oder Gerätezeit")]
        [UsedVariables()]
        [UsedFunctions("IsUtcTimeVisible")]
        public bool LastModificationDateUtcTime(DtmMethodArgument arg)
        {
            return IsUtcTimeVisible(arg);
        }



        /// <summary>
        /// Base implementation returning 0. Being virtual, derived classes can supply the real code
        /// for the device.
        /// </summary>
        [DtmFunction]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual int DeviceVariableCodeForPVUnit(DtmMethodArgument arg)
        {
            return 0x00;
        }

        /// <summary>
        /// Same zero default as the PV variant, here for the secondary variable.
        /// </summary>
        [DtmFunction]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual int DeviceVariableCodeForSVUnit(DtmMethodArgument arg)
        {
            return 0x00;
        }

        /// <summary>
        /// The id argument is ignored here; every id yields 0 unless a derived class overrides the
        /// method.
        /// </summary>
        [DtmFunction]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual int DeviceVariableCodeUnit(DtmMethodArgument arg, string id)
        {
            return 0x00;
        }


        /// <summary>
        /// Empty in this class, so reading the date changes nothing unless a derived class
        /// overrides the method.
        /// </summary>
        [DtmFunction("Berechnung des Änderungsdatums aus Einzelwerten")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual void PostReadModificationDate(DtmMethodArgument arg)
        {
        }


        /// <summary>
        /// Turns the integer profile revision into a dotted string and stores it back in ValueStr
        /// of the same variable.
        /// </summary>
        [DtmFunction("ProfileRevision wird als ByteArray[2] vom Gerät gelesen und soll mit einem Punkt getrennt werden")]
        [UsedVariables("PA_PB_BlockObject_ProfileRevision")]
        [UsedFunctions()]
        public void PostReadProfileRevision(DtmMethodArgument arg)
        {
            // The format "0000" pads to four digits so that the two Substring calls always have
            // enough characters. For example, 302 becomes "0302".
            string revision = arg.Variables.GetVariable("PA_PB_BlockObject_ProfileRevision").ValueInt.ToString("0000");
            // The first two digits form the part before the dot; Int32.Parse drops the leading
            // zero, so "03" gives 3.
            int run= Int32.Parse(revision.Substring(0, 2));
            int step = Int32.Parse(revision.Substring(2, 2));
            // The part after the dot keeps two digits. Tracing 302: run 3, step 2, result "3.02".
            // A value of 5 gives "0005", so the result is "0.05".
            string text = run.ToString()  + "." + step.ToString("00");
            arg.Variables.GetVariable("PA_PB_BlockObject_ProfileRevision").ValueStr = text;
        }

        #region PA11_PB_
        /// <summary>
        /// Virtual default of 0 for function block 1. The FB2 and FB3 variants below behave the
        /// same and are overridden separately.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual int PA_FB1_PvScaleUnit(DtmMethodArgument arg)
        {
            return 0x00;
        }
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual int PA_FB2_PvScaleUnit(DtmMethodArgument arg)
        {
            return 0x00;
        }
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual int PA_FB3_PvScaleUnit(DtmMethodArgument arg)
        {
            return 0x00;
        }

        /// <summary>
        /// The value 255 in DisplayConfig_FormatDisplayedValue1 is replaced by 3; any other value
        /// is returned unchanged. For example, 2 gives 2 and 255 gives 3.
        /// </summary>
        [DtmFunction("Format für den skalierten Wert festlegen")]
        [UsedVariables("DisplayConfig_FormatDisplayedValue1")]
        [UsedFunctions()]
        public int ScalingFormatInfo(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("DisplayConfig_FormatDisplayedValue1").ValueInt != 255) ? arg.Variables.GetVariable("DisplayConfig_FormatDisplayedValue1").ValueInt : 3;
        }

        #endregion


        /// <summary>
        /// After a read, the hex text in HartMessageBin is converted to bytes, unpacked from packed
        /// ASCII, and stored as readable text in HartMessage.
        /// </summary>
        [DtmFunction("Umsetzung packed ASCII -> ASCII")]
        [UsedVariables("HartMessage,HartMessageBin")]
        [UsedFunctions("PackedAscii.PackedAsciiToAscii")]
        public void PostReadHartMessage(DtmMethodArgument arg)
        {
            InstanceVariable packedMessage = arg.Variables.GetVariable("HartMessageBin");
            InstanceVariable message = arg.Variables.GetVariable("HartMessage");
            // If either variable is absent, nothing is converted and the message text keeps its
            // previous value.
            if (packedMessage == null || message == null) return;

            message.ValueStr = PackedAscii.PackedAsciiToAscii(ByteArray.HexToBytes(packedMessage.ValueStr));
            // The modified flag is cleared after the assignment, so the decoded text counts as
            // read from the device and not as a user change.
            message.ResetModified();
            // The parameter status is copied from the binary variable, and the text is marked
            // allDataLoaded, so the text mirrors the load state of its source.
            message.ParameterStatus = packedMessage.ParameterStatus;
            message.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }


        /// <summary>
        /// This is the reverse of PostReadHartMessage. After the user edits HartMessage, the text
        /// is packed, hex-encoded and written into HartMessageBin.
        /// </summary>
        [DtmFunction("Umsetzung ASCII -> packed ASCII")]
        [UsedVariables("HartMessage,HartMessageBin")]
        [UsedFunctions()]
        public void PostEditHartMessage(DtmMethodArgument arg)
        {
            InstanceVariable packedMessage = arg.Variables.GetVariable("HartMessageBin");
            InstanceVariable message = arg.Variables.GetVariable("HartMessage");
            // Both variables must exist; otherwise the edit is not carried over to the binary
            // variable.
            if (packedMessage == null || message == null) return;

            // The second argument, 32, is passed to the packing routine together with the user
            // text.
            packedMessage.ValueStr = ByteArray.BytesToHex(PackedAscii.AsciiToPackedAscii(message.ValueStr, 32));
            // Only the binary variable is flagged as changed offline; the text variable keeps
            // whatever flags the edit itself gave it.
            packedMessage.SetOfflineChanged();
        }


        /// <summary>
        /// Two entries, 0 and 1, with their texts looked up in the dictionary at call time, so they
        /// follow the active language.
        /// </summary>
        [DtmFunction("Liste für den Ausgangsmode")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList OutputModeList(DtmMethodArgument arg)
        {
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorA_sId_120419_142113")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("authorA_sId_120419_142134")));
            return list;
        }

        /// <summary>
        /// Holds only the entry 1, so this output mode cannot be set to any other value from this
        /// list.
        /// </summary>
        [DtmFunction("Liste für den Ausgangsmode von Stromausgang 2 (fixe Einstellung)")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList OutputMode2List(DtmMethodArgument arg)
        {
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("authorA_sId_120313_134601")));
            return list;
        }


        /// <summary>
        /// These labels are literal strings and are not looked up in the dictionary, so they stay
        /// the same in every language.
        /// </summary>
        [DtmFunction("Funktionsweise des Ausgangs")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList VDMATransistorModeList(DtmMethodArgument arg)
        {
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", "pnp"));
            list.Items.Add(new SelctionListItem("1", "npn"));
            return list;
        }

        /// <summary>
        /// The LoopCurrentMode variable takes precedence. When it exists, a value of 0 means true.
        /// Only when it is missing does the HART address decide, with a missing address read as 0.
        /// </summary>
        [DtmFunction("Prüft ob das Gerät im HART Multidrop-Betrieb (Adresse!= 0) arbeitet")]
        [UsedVariables("LoopCurrentMode,HartAddress")]
        [UsedFunctions()]
        public bool CheckHartMultidropP3(DtmMethodArgument arg)
        {
            bool visible = false;

            if (arg.Variables.GetVariable("LoopCurrentMode") == null)
            {
                // The fallback is GetVariableOrDefault with "0", so a device without either
                // variable yields false. For example, no LoopCurrentMode and HartAddress 5 gives
                // true.
                if (arg.Variables.GetVariableOrDefault("HartAddress", "0").ValueInt != 0)
                    visible = true;
            }
            else
            {
                // Any nonzero LoopCurrentMode gives false, whatever the HART address is.
                if (arg.Variables.GetVariable("LoopCurrentMode").ValueInt == 0)
                    visible = true;
            }
            return visible;
        }


        /// <summary>
        /// True only when IsNotSIL and CheckHartStandard are both true. The &amp;&amp; operator
        /// stops early, so CheckHartStandard is not called when IsNotSIL is false.
        /// </summary>
        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions("IsNotSIL,CheckHartStandardP3")]
        public virtual bool CurrentOutputAdjVisible(DtmMethodArgument arg)
        {
            bool visible = false;
            if (IsNotSIL(arg) && CheckHartStandard(arg))
                visible = true;
            return visible;
        }

        #region --Device Color Adjustment

        /// <summary>
        /// Shows the color choice only when the global signalisation style is 0 and the
        /// device-state color assignment is also 0.
        /// </summary>
        [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Störung'")]
        [UsedVariables("GlobalSignalisationStyle_SignalisationStyle,ColorAssignmentStates_DeviceState")]
        [UsedFunctions()]
        public virtual bool ColorAdjustmentStateVisible(DtmMethodArgument arg)
        {
            // Only the style variable is checked for existence. Once it exists,
            // ColorAssignmentStates_DeviceState is read without a check.
            if (!arg.Variables.Exists("GlobalSignalisationStyle_SignalisationStyle"))
            {
                return false;
            }
            
            bool visible = false;
            if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0)
            {
                if (arg.Variables.GetVariable("ColorAssignmentStates_DeviceState").ValueInt == 0)
                    visible = true;
            }
            return visible;
        }

        /// <summary>
        /// Unlike ColorAdjustmentStateVisible, this ignores the global signalisation style and
        /// depends only on the device-state assignment being 0.
        /// </summary>
        [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Störung' für Seite mit Messwertbereichen")]
        [UsedVariables("GlobalSignalisationStyle_SignalisationStyle,ColorAssignmentStates_DeviceState")]
        [UsedFunctions()]
        public virtual bool ColorAdjustmentStateAreaVisible(DtmMethodArgument arg)
        {
            if (!arg.Variables.Exists("ColorAssignmentStates_DeviceState"))
            {
                return false;
            }

            return (arg.Variables.GetVariable("ColorAssignmentStates_DeviceState").ValueInt == 0);
        }

        /// <summary>
        /// Same two-step test as the device-state variant, applied to the assignment for switching
        /// state 1.
        /// </summary>
        [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Schaltausgang'")]
        [UsedVariables("GlobalSignalisationStyle_SignalisationStyle,ColorAssignmentStates_SwitchingState1")]
        [UsedFunctions()]
        public virtual bool ColorAdjustmentSwitchingStateVisible(DtmMethodArgument arg)
        {
            if (!arg.Variables.Exists("GlobalSignalisationStyle_SignalisationStyle"))
            {
                return false;
            }
            
            bool visible = false;
            if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0)
            {
                if (arg.Variables.GetVariable("ColorAssignmentStates_SwitchingState1").ValueInt == 0)
                    visible = true;
            }
            return visible;
        }

        /// <summary>
        /// Same pattern again, applied to the operation-state assignment; the style must be 0 and
        /// the assignment must be 0.
        /// </summary>
        [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Betriebszustand'")]
        [UsedVariables("GlobalSignalisationStyle_SignalisationStyle,ColorAssignmentStates_OperationState")]
        [UsedFunctions()]
        public virtual bool ColorAdjustmentOperateVisible(DtmMethodArgument arg)
        {
            if (!arg.Variables.Exists("GlobalSignalisationStyle_SignalisationStyle"))
            {
                return false;
            }

            bool visible = false;
            if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0)
            {
                if (arg.Variables.GetVariable("ColorAssignmentStates_OperationState").ValueInt == 0)
                    visible = true;
            }
            return visible;
        }

        #endregion
        #region --Current Output 2 functions for P3 devices with the option of additional output board
        /// <summary>
        /// Editable exactly when CurrentOutput2Visible returns false, so the SV code cannot be
        /// edited while the second output is shown.
        /// </summary>
        [DtmFunction("SV nur editierbar, wenn keine Zusatzelektronik für den 2. Stromausgang benutzt wird")]
        [UsedVariables()]
        [UsedFunctions("CurrentOutput2Visible")]
        public bool DeviceVariableCodeForSVEnabled(DtmMethodArgument arg)
        {
            bool visible = true;
            if (CurrentOutput2Visible(arg))
                visible = false;
            return visible;
        }
        #endregion

        #region -- Import of the HART address
        /// <summary>
        /// Writes into the InstanceVariables passed as var, not into arg.Variables. The caller
        /// chooses which set receives the corrected address.
        /// </summary>
        [DtmFunction("Import der HART-Adresse")]
        [UsedVariables("HartAddress,LoopCurrentMode,TargetAddress")]
        [UsedFunctions()]
        public void AddressImportCorrections(InstanceVariables var, DtmMethodArgument arg)
        {
            // ToUpper makes the comparison ignore case, so "hart" also matches. TargetAddress gets
            // the HART address, or 0 when that variable is missing. For other parent bus types,
            // nothing changes.
            if (arg.Context.BusTypeParent.ToUpper() == "HART")
                var.GetVariable("TargetAddress").ValueInt = var.GetVariableOrDefault("HartAddress", "0").ValueInt;
        }
        #endregion

        #region Functions for PML sensors
        /// <summary>
        /// The entries are deliberately ordered 4 before 3, and a selection list shows items in the
        /// order they were added.
        /// </summary>
        [DtmFunction("Auswahlmöglichkeit für das Diagnoseverhalten der Elektroniktemperatur")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList ElectronicTemperatureCategoryList(DtmMethodArgument arg)
        {
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("authorA_sId_451")));
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("authorB_sId_23")));
            return list;
        }
        #endregion

        #region  -- Module 4
        /// <summary>
        /// Three entries, 0 to 2, whose texts come from the dictionary.
        /// </summary>
        [DtmFunction("Liste der gültigen Linearisierungspunkte")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList LinTabBothValidList(DtmMethodArgument arg)
        {
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorC_sId_220")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("authorC_sId_221")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("authorC_sId_222")));
            return list;
        }



        /// <summary>
        /// Ten actions numbered 1 to 10. Entries 1 and 2 use the same dictionary keys as
        /// SilActionList, and entry 3 uses the same key as AccessProtectionList, so a change to
        /// those texts affects all three lists.
        /// </summary>
        [DtmFunction("SIL Aktionen")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList ActionParameterizationList(DtmMethodArgument arg)
        {
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("1",arg.Dictionary.Text("authorB_sId_201")));
            list.Items.Add(new SelctionListItem("2",arg.Dictionary.Text("authorB_sId_202")));
            list.Items.Add(new SelctionListItem("3",arg.Dictionary.Text("authorB_sId_236")));
            list.Items.Add(new SelctionListItem("4",arg.Dictionary.Text("authorB_sId_4")));
            list.Items.Add(new SelctionListItem("5",arg.Dictionary.Text("authorB_sId_237")));
            list.Items.Add(new SelctionListItem("6",arg.Dictionary.Text("authorB_sId_522")));
            list.Items.Add(new SelctionListItem("7",arg.Dictionary.Text("authorB_sId_523")));
            list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("authorA_sId_140409_161844")));
            list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("authorA_sId_140520_090046")));
            list.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("authorA_sId_140520_085955")));
            return list;
        }

        [DtmFunction("SIL Aktivieren/Deaktivieren")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList SilActionList(DtmMethodArgument arg)
        {
            // Holds only actions 1 and 2 of ActionParameterizationList.
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("authorB_sId_201")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("authorB_sId_202")));
            return list;
        }

        [DtmFunction("SIL Aktivieren/Deaktivieren")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList AccessProtectionList(DtmMethodArgument arg)
        {
            // Holds action 3 with its shared text and action 4 with its own text key, which
            // differs from the key used for 4 in ActionParameterizationList.
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("3",arg.Dictionary.Text("authorB_sId_236")));
            list.Items.Add(new SelctionListItem("4",arg.Dictionary.Text("authorE_sId_121129_154908")));
            return list;
        }

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList ResetLinearizationCurveSelectionList(DtmMethodArgument arg)
        {
            // Each reset list starts with entry 0 under the same dictionary key "6178", followed
            // by the reset-specific choices.
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("0",arg.Dictionary.Text("6178")));
            list.Items.Add(new SelctionListItem("1",arg.Dictionary.Text("authorB_sId_269")));
            return list;
        }

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList ResetTrendSelectionList(DtmMethodArgument arg)
        {
            // Two entries: the shared entry 0 and the trend reset entry 1.
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("0",arg.Dictionary.Text("6178")));
            list.Items.Add(new SelctionListItem("1",arg.Dictionary.Text("authorB_sId_271")));
            return list;
        }

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList ResetMinMaxPhysicalValueSelectionList(DtmMethodArgument arg)
        {
            // Entry 0 plus three choices, 1 to 3, for resetting the physical-value extremes.
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("0",arg.Dictionary.Text("6178")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("authorB_sId_373")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("authorC_sId_293")));
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("authorC_sId_294")));
            return list;
        }

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList ResetUserMinMaxElectronicTemperatureSelectionList(DtmMethodArgument arg)
        {
            // Same layout as the physical-value list, but with texts for the electronic
            // temperature.
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6178")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("authorB_sId_374")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("authorC_sId_296")));
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("authorC_sId_297")));
            return list;
        }

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList ResetParameterSelectionList(DtmMethodArgument arg)
        {
            // Entry 0 plus five parameter reset choices, numbered 1 to 5.
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("0",arg.Dictionary.Text("6178")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("authorC_sId_241")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("authorB_sId_239")));
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("authorB_sId_268")));
            list.Items.Add(new SelctionListItem("4",arg.Dictionary.Text("authorB_sId_238")));
            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("authorC_sId_242")));
            return list;
        }

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList ResetEventStorageSelectionList(DtmMethodArgument arg)
        {
            // Entry 0 plus one choice for clearing the event storage.
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem("0",arg.Dictionary.Text("6178")));
            list.Items.Add(new SelctionListItem("1",arg.Dictionary.Text("authorB_sId_412")));
            return list;
        }
        #endregion
        #region -- P3 Burst selection lists
        [DtmFunction("Liste für die möglichen 'Burst command'")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList BurstCommandList(DtmMethodArgument arg)
        {
            // These items are built with integer ids rather than strings. The ids are the command
            // numbers 1, 2, 3, 9, 33 and 48, and 48 is the value that BurstTriggerModeList tests
            // for.
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("authorD_sId_240206_142426")));
            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("authorD_sId_240206_144528")));
            list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("authorD_sId_240206_144707")));
            list.Items.Add(new SelctionListItem(9, arg.Dictionary.Text("authorD_sId_240206_144757")));
            list.Items.Add(new SelctionListItem(33, arg.Dictionary.Text("authorD_sId_240206_144842")));
            list.Items.Add(new SelctionListItem(48, arg.Dictionary.Text("authorD_sId_240206_145039")));
            return list;
        }

        [DtmFunction("Seite Burst Message 1: Liste für die möglichen 'Trigger Mode'")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList BurstTriggerModeListMsg0(DtmMethodArgument arg)
        {
            // Each page wrapper fixes the message index, here 0; the Msg1 and Msg2 wrappers pass 1
            // and 2.
            return BurstTriggerModeList(arg, 0);
        }

        [DtmFunction("Seite Burst Message 2: Liste für die möglichen 'Trigger Mode'")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList BurstTriggerModeListMsg1(DtmMethodArgument arg)
        {
            return BurstTriggerModeList(arg, 1);
        }

        [DtmFunction("Seite Burst Message 3: Liste für die möglichen 'Trigger Mode'")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList BurstTriggerModeListMsg2(DtmMethodArgument arg)
        {
            return BurstTriggerModeList(arg, 2);
        }

        /// <summary>
        /// Entry 0 is always present. Entries 1 to 4 are added only when the burst command for the
        /// given message is not 48, or when the full list is being generated.
        /// </summary>
        [DtmFunction("Liste für die möglichen 'Trigger Mode'")]
        [UsedVariables("HartBurstModeControl_Msg0_BurstCommandNumber,HartBurstModeControl_Msg1_BurstCommandNumber,HartBurstModeControl_Msg2_BurstCommandNumber")]
        [UsedFunctions()]
        public SelectionList BurstTriggerModeList(DtmMethodArgument arg, int msgNo)
        {
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("authorD_sId_240206_145249")));

            // The message number becomes part of the variable name; for example, msgNo 1 reads
            // HartBurstModeControl_Msg1_BurstCommandNumber. When GenerateMaxEnumList is true, the
            // && and || checks stop early and the variable is not read, so the full list can be
            // exported even without that variable.
            if (arg.GenerateMaxEnumList || (arg.Variables.GetVariable(string.Format("HartBurstModeControl_Msg{0}_BurstCommandNumber", msgNo)).ValueInt != 48)) {
                list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("authorD_sId_240206_145328")));
                list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("authorD_sId_240206_145359")));
                list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("authorD_sId_240206_145442")));
                list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("authorD_sId_240206_145506")));
            }

            return list;
        }

        /// <summary>
        /// The ids are not consecutive (0, 64, 69), so they must be stored exactly as listed.
        /// </summary>
        [DtmFunction("Liste für die möglichen 'Trigger Class'")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList BurstTriggerClassList(DtmMethodArgument arg)
        {
            var list = new SelectionList();
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("authorD_sId_240408_084539")));
            list.Items.Add(new SelctionListItem(64, arg.Dictionary.Text("19")));
            list.Items.Add(new SelctionListItem(69, arg.Dictionary.Text("authorD_sId_240408_084739")));
            return list;
        }

        [DtmFunction("Liste für die möglichen 'Trigger Mode'")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList DeviceVariableCodeBurstList(DtmMethodArgument arg)
        {
            // The functions object is fetched for the context's namespace and cast to P3Functions,
            // so a derived override of DeviceVariableCodeList is used. If the object is not a
            // P3Functions, the cast throws InvalidCastException.
            P3Functions p3func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            SelectionList list = p3func.DeviceVariableCodeList(arg);
            // A null list is passed on unchanged. Otherwise the entry 250 is appended after the
            // entries of the variable code list.
            if(list != null)
                list.Items.Add(new SelctionListItem(250, arg.Dictionary.Text("2245")));
            return list;
        }
        #endregion
    }
}
