/*
 * Reports changes to device data and device functions as XML event documents to an FDT container
 * that implements the audit-trail event interface. StartSession keeps a baseline of the device
 * data. EndSession compares the current data against that baseline and builds an
 * AuditTrailVariableEvent for each changed parameter that is not dynamic and has a label. A second
 * pass then fills in each event's label and its formatted old and new values, and the document is
 * sent inside a container transaction. AuditTrailFunctionEvent sends a single upload, download or
 * reset event. Nothing is reported when the container lacks the interface or the trail was
 * disabled at construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Verwaltung der Events fuer den Audit Trail
    /// </summary>
    public class AuditTrail
    {
        public enum AuditTrailFunctions {upload, download, reset};

        private DtmContext context;
        /// <summary>
        /// Stays null when the frame container does not implement IDtmAuditTrailEvents;
        /// StartSession, EndSession and AuditTrailFunctionEvent then do nothing.
        /// </summary>
        private Jigfdt.Fdt100.IDtmAuditTrailEvents container;
        private TextProvider dictionary;
        /// <summary>
        /// Baseline for the comparison in EndSession; set by StartSession and replaced at the end
        /// of each EndSession call that gets past its guard.
        /// </summary>
        private InstanceVariables oldDevData;
        private InstanceVariables newDevData;
        private Parameters parList;
        /// <summary>
        /// Set by the first StartSession that runs with a container while enabled, and never
        /// cleared here, so later EndSession calls compare against the baseline the previous
        /// EndSession stored.
        /// </summary>
        private bool sessionActive;
        private bool enabled;

        /// <summary>
        /// Konstruktor fuer das AuditTrail
        /// </summary>
        /// <param name="context">DTM Context</param>
        public AuditTrail(DtmContext context, TextProvider dictionary,  bool enabled)
        {
            this.context = context;
            this.dictionary = dictionary;
            oldDevData = null;
            this.enabled = enabled;
            this.sessionActive = false;
            // The as-cast yields null instead of throwing when the container lacks the audit-trail
            // interface.
            container = context.SpecificFunctionContext.FdtContainer as Jigfdt.Fdt100.IDtmAuditTrailEvents;
        }

        /// <summary>
        /// Zuweisung der Parameter Liste
        /// </summary>
        public Parameters ParameterList
        {
            get { return parList; }
            set { parList = value; }
        }

        /// <summary>
        /// Zuweisung des Texts Providers
        /// </summary>
        public TextProvider Dictionary
        {
            get { return this.dictionary; }
            set { this.dictionary = value; }
        }


        /// <summary>
        /// Merkt sich eine Kopie der Geraetedaten als Ausgangsstand fuer den Vergleich in EndSession().
        /// </summary>
        /// <param name="devData">Geraetedaten zu Beginn der Sitzung</param>
        public void StartSession(InstanceVariables devData)
        {
            if (container != null && enabled)
            {
                // The baseline is the object obtained by serializing and deserializing devData,
                // not the devData reference the caller keeps using.
                oldDevData = InstanceVariables.DeSerialize(devData.Serialize());
                sessionActive = true;
            }
        }

        /// <summary>
        /// Vergleicht die Geraetedaten mit dem Ausgangsstand und meldet die geaenderten Variablen an den Audit Trail.
        /// </summary>
        /// <param name="devData">Geraetedaten am Ende der Sitzung</param>
        public void EndSession(InstanceVariables devData)
        {
            // Counts the events added to the document; the document is only sent when at least one
            // was added.
            int x = 0;
            // GetItemByName on the parameter list decides which changed variables are reported, so
            // without it nothing is logged and the baseline is not replaced.
            if (container == null || parList == null || !sessionActive || !enabled) return;  // audit  trail passiv?
            
            try
            {
                // Events and OnEndTransaction are only sent when the container accepts the
                // transaction; if it refuses, nothing is reported but the baseline is still
                // replaced below.
                if (container.OnStartTransaction(context.DtmSystemTag))
                {
                    newDevData = InstanceVariables.DeSerialize(devData.Serialize());
                    if (oldDevData != null)
                    {
                        SXmlElement m_document = new SXmlElement("FDT");
                        m_document.AddAttribute("xmlns", "x-schema:DTMAuditTrailSchema.xml");
                        m_document.AddAttribute("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                        // Only variables present in both snapshots are compared, and only by their
                        // ValueStr text, so a variable that appears or disappears during the
                        // session is not reported.
                        foreach (InstanceVariable oldVar in oldDevData.Variables)
                        {
                            InstanceVariable newVar = newDevData.GetVariable(oldVar.ID);
                            if (newVar != null)
                            {
                                if (oldVar.ValueStr != newVar.ValueStr)
                                {
                                    Parameter par = parList.Items.GetItemByName(oldVar.ID);
                                    if (par != null)
                                    {
                                        bool dynamic;
                                        string labelId;
                                        // Dynamic parameters and parameters without a label id are
                                        // skipped; for example, a parameter with LabelId "" never
                                        // appears in the trail.
                                        dynamic = (bool)par.GetPropertyValue("Dynamic", false);
                                        labelId = (string)par.GetPropertyValue("LabelId", "");
                                        if (labelId != "" && !dynamic)
                                        {
                                            // Builds AuditTrailEvent/AuditTrailVariableEvent with
                                            // ChangedFrom and ChangedTo children, each holding an
                                            // AuditTrailVariable whose display attribute is filled
                                            // in the second pass below.
                                            SXmlElement node1 = new SXmlElement("AuditTrailEvent"); 
                                            SXmlElement node2 = new SXmlElement("AuditTrailVariableEvent");
                                            node2.AddAttribute("fdt:name", oldVar.ID); 
                                            SXmlElement node3 = new SXmlElement("ChangedFrom");
                                            SXmlElement node4 = new SXmlElement("ChangedTo");
                                            SXmlElement node5 = new SXmlElement("AuditTrailVariable");
                                            node5.AddAttribute("fdt:display", "");  // empty at the first step, changed after parsing XML
                                            node3.AddElement(node5);
                                            node4.AddElement(node5);
                                            node2.AddElement(node3);
                                            node2.AddElement(node4);
                                            node1.AddElement(node2);
                                            m_document.AddElement(node1);
                                            x++;
                                        }
                                    }
                                }
                            }
                        }
                        if (x > 0)
                        {
                            // Second pass: the built XML is parsed again into an FdtXmlDocument,
                            // so the elements can be found by XPath and their attributes replaced.
                            FdtXmlDocument doc = new FdtXmlDocument(m_document.XML);
                            string err = doc.ParseError;

                            // The x: prefix selects elements in the document's default namespace.
                            // For each event, the name attribute changes from the variable id to
                            // the label text from the dictionary, and both display values are
                            // formatted from the old and new snapshots.
                            foreach (FdtXmlElement xParameter in doc.SelectSingleElement("x:FDT").SelectElements("x:AuditTrailEvent/x:AuditTrailVariableEvent"))
                            {
                                string name = xParameter.GetAttribute("fdt:name");
                                Parameter par = parList.Items.GetItemByName(name);
                                // LabelId
                                string id = (string)par.GetPropertyValue("LabelId", "");
                                xParameter.SetAttribute("fdt:name", dictionary.Text(id));
                                setAuditTrailVariable(par, oldDevData, xParameter.SelectSingleElement("x:ChangedFrom/x:AuditTrailVariable"));
                                setAuditTrailVariable(par, newDevData, xParameter.SelectSingleElement("x:ChangedTo/x:AuditTrailVariable"));
                            }
                            
                            // The edited document is sent, not m_document.XML, so the container
                            // receives the labels and formatted values.
                            container.OnAuditTrailEvent(context.DtmSystemTag, doc.Document.InnerXml);
                        }
                    }
                    container.OnEndTransaction(context.DtmSystemTag);
                }
            }
            catch (Exception e)
            {
                // Exceptions are only traced and not rethrown, and the baseline below is replaced
                // even after a failure.
                Trace.WriteLine("EndSession Error: " + e.Message, "AuditTrail");
            }
            // store devData as new reference for immediately following functions (upload, etc.) which dont call StartSession()
            oldDevData = InstanceVariables.DeSerialize(devData.Serialize());
        }

        /// <summary>
        /// Sends one AuditTrailFunctionEvent whose display attribute names the function, inside its
        /// own container transaction. Unlike EndSession, it needs neither a session nor a parameter
        /// list.
        /// </summary>
        public void AuditTrailFunctionEvent(AuditTrailFunctions function)
        {
            if (container == null || !enabled) return;  // audit  trail passiv?

            string functionStr = "";
            switch (function)
            {
                case AuditTrailFunctions.upload: functionStr = "Upload"; break;
                case AuditTrailFunctions.download: functionStr = "Download"; break;
                case AuditTrailFunctions.reset: functionStr = "Reset"; break;
                // An enum value other than the three named ones sends nothing and opens no
                // transaction.
                default: return;
            }

            try
            {
                if (container.OnStartTransaction(context.DtmSystemTag))
                {
                    SXmlElement m_document = new SXmlElement("FDT");
                    m_document.AddAttribute("xmlns", "x-schema:DTMAuditTrailSchema.xml");
                    m_document.AddAttribute("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                    SXmlElement node1 = new SXmlElement("AuditTrailEvent");
                    SXmlElement node2 = new SXmlElement("AuditTrailFunctionEvent");
                    node2.AddAttribute("fdt:display", functionStr);
                    node1.AddElement(node2);
                    m_document.AddElement(node1);

                    // Sent directly from m_document.XML, because function events have no values to
                    // format in a second pass.
                    container.OnAuditTrailEvent(context.DtmSystemTag, m_document.XML);
                    container.OnEndTransaction(context.DtmSystemTag);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("AuditTrailFunctionEvent Error: " + e.Message, "AuditTrail");
            }
        }


        /// <summary>
        /// Writes the value that DocumentationUtil formats for par from the given snapshot into
        /// xvar's display attribute. If the element or the parameter is missing, the attribute
        /// stays empty.
        /// </summary>
        private void setAuditTrailVariable(Parameter par, InstanceVariables devData, FdtXmlElement xvar)
        {
            if (xvar == null || par == null || !enabled) return;

            string display;

            display = DocumentationUtil.FormattedVariableValue(par.Name, context, devData, par, dictionary, 0);
            xvar.SetAttribute("fdt:display", display);            
        }
    }
}
