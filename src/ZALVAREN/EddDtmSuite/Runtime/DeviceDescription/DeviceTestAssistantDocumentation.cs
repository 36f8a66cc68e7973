namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// What the documentation of a device test assistant (setup, proof test, SIL locking) prints:
    /// topics, each a heading with the items (parameters, values, echo curves, parameter lists) of
    /// one part of the test.
    /// </summary>
    public static class DeviceTestAssistantDocumentation
    {
        /// <summary>
        /// One heading of the test documentation with its items.
        /// </summary>
        public class DocumentationTopic
        {
            /// <summary>
            /// The part of the test a topic belongs to. The callers name the same part differently,
            /// so the names at one position share one value.
            /// </summary>
            public enum DocuPart { pre, Start = pre, post, End = post, Setup, Test, Verify, ProofTest, Ba, SpecialCommands }

            public DocuPart Part { get; set; }

            /// <summary>Text id of the heading; also the name of the page.</summary>
            public string HeaderId { get; set; }

            /// <summary>Page of the assistant the topic belongs to.</summary>
            public string PageId { get; set; }

            /// <summary>
            /// Path in the test the topic is printed for; null for every path. "*." before a step
            /// stands for any path leading to it.
            /// </summary>
            public string Path { get; set; }

            /// <summary>Heading text used instead of the text of HeaderId; null for none.</summary>
            public string ProvisionalLabel { get; set; }

            public DocumentationItem[] Items { get; set; }
        }

        /// <summary>
        /// One line (or picture, or parameter list) of a topic, printed from the variable
        /// ParameterId.
        /// </summary>
        public class DocumentationItem
        {
            /// <summary>
            /// Which list of the locking result an item prints; None for no list. The callers name
            /// the same list differently, so the names at one position share one value.
            /// </summary>
            public enum ParameterListPart
            {
                None,
                End, Safety = End, Protected = End, invalid = End,
                NotSafety, valid = NotSafety
            }

            public string ParameterId { get; set; }

            public string PageId { get; set; }

            public string LabelId { get; set; }

            /// <summary>Label used instead of the text of LabelId; null for none.</summary>
            public string ProvisionalLabel { get; set; }

            /// <summary>
            /// Function giving the selection list the value is shown from; "@parameter" takes the
            /// ListFunction of the parameter itself.
            /// </summary>
            public string EnumListFunction { get; set; }

            public bool IsNumericValue { get; set; }

            public bool IsEchoGraphic { get; set; }

            public ParameterListPart ParameterList { get; set; }
        }
    }
}
