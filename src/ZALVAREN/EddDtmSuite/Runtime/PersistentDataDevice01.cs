using System;
using System.IO;
#if CF2
using OpenNETCF.Xml.Serialization;
#else
using System.Xml.Serialization;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Runtime.InteropServices;
#endif

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class PersistentDataDevice01 : PersistentData
    {
        InstanceVariables online;
        InstanceVariables offline;

        public PersistentDataDevice01(Variables.InstanceVariables offline, Variables.InstanceVariables online)
        {
            this.online = online;
            this.offline = offline;

            this.StorageIdentifier = new byte[] { 0x98, 0x01, 0x01, 0x01 };
            this.ReadIdentifier = new byte[4];

        }
        public override Variables.InstanceVariables GetOfflineData()
        {
            return offline;
        }

        public override Variables.InstanceVariables GetOnlineData()
        {
            return online;
        }

        public override bool ReadData(UCOMIStream pStm)
        {
            bool ret = true;

            if (!checkIdentifier(pStm)) return false;

            if (dataSetCount < 2) return false;

            int cb1 = readLength(pStm);
            int cb2 = readLength(pStm);

            XmlSerializer ser = new XmlSerializer(typeof(InstanceVariables));

            if (cb1 > 0)
            {
                Stream r = readStream(pStm, cb1);
                try
                {
                    offline = (InstanceVariables)ser.Deserialize(r);
                }

                catch (Exception e)
                {
                    Debug.Write("PersistentData", "Error reading persistent data:" + e.Message);

                }
            }
            else
            {
                offline = new InstanceVariables(true);
            }


            if (cb2 > 0)
            {
                Stream r = readStream(pStm, cb2);
                try
                {
                    online = (InstanceVariables)ser.Deserialize(r);
                }
                catch (Exception e)
                {
                    Debug.Write("PersistentData", "Error reading persistent data:" + e.Message);

                }

            }
            else
            {
                online = new InstanceVariables(true);
            }


            return ret;
        }

        public override bool WriteData(UCOMIStream pStm)
        {
            bool ret = true;

            XmlSerializer ser = new XmlSerializer(typeof(InstanceVariables));
            
            Stream r1 = new MemoryStream(1000);
            ser.Serialize(r1, offline);
            
            Stream r2 = new MemoryStream(1000);
            ser.Serialize(r2, online);

            //  Send all the data
            IntPtr p = new System.IntPtr(0);
            pStm.Write(this.StorageIdentifier, 4, p);
            p = new System.IntPtr(0);
            byte[] temp = { 2 };	         // we have 2 persistent objects.
            pStm.Write(temp, 1, p);

            writeLength((int)r1.Length, pStm);
            writeLength((int)r2.Length, pStm);

            writeStream(r1, pStm);
            writeStream(r2, pStm);


            return ret;
        }

        private byte[] int32ToBytes(System.Int32 cb)
        {
            byte[] b4 = new byte[4];

            b4[3] = (byte)((cb >> 24) & 0xFF);
            b4[2] = (byte)((cb >> 16) & 0xFF);
            b4[1] = (byte)((cb >> 8) & 0xFF);
            b4[0] = (byte)((cb) & 0xFF);

            return b4;
        }

        private bool writeLength(Int32 cb, UCOMIStream pStm)
        {
            IntPtr p = new System.IntPtr(0);
            byte[] temp = int32ToBytes(cb);
            pStm.Write(temp, temp.Length, p);

            return true;
        }

        private int readLength(UCOMIStream pStm)
        {
            byte[] b4 = new byte[4];
            IntPtr p = new System.IntPtr(0);
            try
            {
                pStm.Read(b4, 4, p);
            }
            catch (Exception e)
            {
                Debug.Write("PersistentData", "Error reading persistent data:" + e.Message);
                return -1;
            }

            int cb = 0;
            cb = b4[0];
            cb += b4[1] << 8;
            cb += b4[2] << 16;
            cb += b4[3] << 24;

            return cb;
        }

        private bool writeStream(Stream stWriter, UCOMIStream pStm)
        {
            IntPtr p = new System.IntPtr(0);
            byte[] temp = new byte[stWriter.Length];
            stWriter.Position = 0;
            stWriter.Read(temp, 0, (int)stWriter.Length);
            pStm.Write(temp, temp.Length, p);
            return true;
        }

        private Stream readStream(UCOMIStream pStm, int count)
        {
            byte[] bArray = new byte[count];

            try
            {
                IntPtr p = new System.IntPtr(0);
                pStm.Read(bArray, count, p);
            }
            catch (Exception e)
            {
                Debug.Write("PersistentData", "Error reading persistent data:" + e.Message);
                return null;
            }

            Stream stm = new MemoryStream(bArray,0,count);
            return stm;
        }
    }
}
