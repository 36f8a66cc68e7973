/*
 * XML-serializable classes for a Modbus register map: register types contain register areas, which
 * contain registers with a number, type, byte order, unit and reference attributes. Lists marked
 * [XmlElement] appear as repeated child elements directly under their parent, without a wrapper
 * element. Names and ids are attributes read as plain strings.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class ModbusRegisterModel
    {
        [XmlElement]
        public List<ModbusRegisterTypeModel> RegisterType { get; set; }
    }

    public class ModbusRegisterTypeModel
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Id { get; set; }
        [XmlElement]
        public List<ModbusRegisterAreaModel> RegisterArea{ get; set; }
    }

    public class ModbusRegisterAreaModel
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Id { get; set; }
        [XmlElement]
        public List<RegisterModel> Register { get; set; }
    }

    public class RegisterModel
    {
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// XmlSerializer reads this attribute as an int, so non-numeric text fails deserialization.
        /// </summary>
        [XmlAttribute]
        public int RegisterNo { get; set; }
        [XmlAttribute]
        public string Type { get; set; }
        [XmlAttribute]
        public string ByteOrder { get; set; }
        [XmlAttribute]
        public string ByteOrderRef { get; set; }
        [XmlAttribute]
        public string UnitRef { get; set; }
        [XmlAttribute]
        public string Unit { get; set; }
    }
}
