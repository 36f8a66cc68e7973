/*
 * Describes measurement units by an id, a label and numeric codes for HART and PAFF, and keeps
 * them in a list that can be searched by id, label or either code. Every lookup scans from the
 * start and returns the first match or null. The string lookups ignore case, while the indexer's
 * setter matches ids exactly and appends when none matches.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class GlobalUnit
    {
        private string id;
        private string label;

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }

            set
            {
                label = value;
            }

        }
        /// <summary>
        /// The two unit codes and CountryLimitation default to 0 when unset.
        /// </summary>
        private int unitCodeHart;

        public int UnitCodeHart
        {
            get { return unitCodeHart; }
            set { unitCodeHart = value; }
        }

        private int unitCodePaFf;

        public int UnitCodePAFF
        {
            get { return unitCodePaFf; }
            set { unitCodePaFf = value; }
        }

        private int countryLimitation;

        public int CountryLimitation
        {
            get { return countryLimitation; }
            set { countryLimitation = value; }
        }


        /// <summary>
        /// Id and Label start empty rather than null, so the case-insensitive lookups can call
        /// ToUpper on them.
        /// </summary>
        public GlobalUnit()
        {
            id = String.Empty;
            label = String.Empty;
        }

    }

    public class GlobalUnitCollection : List<GlobalUnit>
    {
        public GlobalUnit this[string id]
        {
            get
            {
                return GetItemById(id);
            }
            // Matches ids case-sensitively, unlike GetItemById, and appends the value when no id
            // matches.
            set
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Id == id)
                    {
                        this[i] = value;
                        return;
                    }
                }
                this.Add(value);
            }
        }

        /// <summary>
        ///  Zugriff auf Unit-Beschreibung in Collection per Dictionary/Local-Id
        /// </summary>
        public GlobalUnit GetItemById(string id)
        {
            // A null id throws NullReferenceException at ToUpper.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Id.ToUpper() == id.ToUpper())
                {
                    return this[i];
                }
            }
            return null;

        }

        /// <summary>
        ///  Zugriff auf Unit-Beschreibung in Collection per Label
        /// </summary>
        public GlobalUnit GetItemByLabel(string label)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Label.ToUpper() == label.ToUpper())
                {
                    return this[i];
                }
            }
            return null;

        }

        /// <summary>
        /// Zugriff auf Unit-Beschreibung in der Collection anhand des Hart Unit-Codes
        /// </summary>
        public GlobalUnit GetItemByHartUnitCode(int unitCode)
        {
            // Comparing the decimal strings is the same as comparing the integers, so code 32
            // matches only a unit whose HART code is 32. Units without a code hold 0, so searching
            // for 0 returns the first unit whose code is 0, set or not.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].UnitCodeHart.ToString().ToUpper() == unitCode.ToString().ToUpper())
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Zugriff auf Unit-Beschreibung in der Collection anhand des PROFIBUS-PA Unit-Codes
        /// </summary>
        public GlobalUnit GetItemByPAFFUnitCode(int unitCode)
        {
            // Works like the HART lookup, but on the PAFF code.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].UnitCodePAFF.ToString().ToUpper() == unitCode.ToString().ToUpper())
                {
                    return this[i];
                }
            }
            return null;
        }

    }


}
