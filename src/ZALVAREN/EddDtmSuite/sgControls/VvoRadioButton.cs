/*
 * A RadioButton carrying a string Id and an int Index, both fixed by the constructor and read-only
 * afterwards.
 */
using System;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    /// <summary>
    /// RadioButton with unique id
    /// </summary>
    internal class VvoRadioButton : RadioButton
    {
        public VvoRadioButton(string id, int index)
        {
            Id = id;
            Index = index;
        }
        public string Id { get; private set; }
        public int Index { get; private set; }
    }
}
