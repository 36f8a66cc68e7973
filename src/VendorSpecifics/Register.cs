/*
 * Builds registration data from VendorSpecifics: the multi-viewer flag and one Wrapper per DTM
 * prog id that has a class id. Each static accessor builds a new Register from the current
 * VendorSpecifics data and works on that object.
 */
using System;

namespace VendorSpecifics
{
	public class Register
	{
		private static Register GetInstance()
		{
			VendorSpecifics vsInstance = VendorSpecifics.GetInstance();
			return Register.GetInstance( vsInstance );
		}

		#region public accessors

        private bool hasMultiviewerVal = false;

        public Register()
        {}

		/// <summary>
		/// Prog ids with a null or empty ClassId are skipped, and a missing DtmProgIds or
		/// collection yields an empty array rather than null.
		/// </summary>
		internal static Register GetInstance( VendorSpecifics vsInstance )
		{
			Register reg = new Register();
			
            reg.hasMultiviewerVal = vsInstance.HasMultiViewer;

			DtmProgIds dtmProgIds = vsInstance.DtmProgIds;
            System.Collections.ArrayList wrapperList = new System.Collections.ArrayList();
			if( dtmProgIds != null && dtmProgIds.DtmProgIdCols != null )
			{
				foreach( DtmProgId progId in dtmProgIds.DtmProgIdCols )
				{
					if( progId.ClassId != null && progId.ClassId != String.Empty)
						wrapperList.Add( new Register.Wrapper( progId ) );
				}
			}
			reg.dtmWrapperVal = (Register.Wrapper[])wrapperList.ToArray( typeof(Register.Wrapper) );

			

			return reg;
		}

        public bool HasMultiviewerVal
        {
            get { return this.hasMultiviewerVal; }
            set { this.hasMultiviewerVal = value; }
        }

        /// <summary>
        /// Starts as an empty array, so a Register made with the public constructor returns no null
        /// wrappers until this is set.
        /// </summary>
        private Register.Wrapper[] dtmWrapperVal = new Register.Wrapper[0];
        public Register.Wrapper[] DtmWrapperVal
        {
            get { return this.dtmWrapperVal; }
            set { this.dtmWrapperVal = value; }
        }

        public static bool HasMultiviewer
        {
            get { return Register.GetInstance().HasMultiviewerVal; }
            set
            {
                Register.GetInstance().HasMultiviewerVal = value;
            }
        }

        public static Register.Wrapper[] DtmWrapper
        {
            get { return Register.GetInstance().DtmWrapperVal; }
            set
            {
                Register.GetInstance().DtmWrapperVal = value;
            }
        }


		/// <summary>
		/// Flat, read-only copy of one prog id's registration fields.
		/// </summary>
		public class Wrapper
		{
			public readonly string Name;
			public readonly string ClassId;
			public readonly string FileNameVb;
			public readonly string FileNameDn;
            public readonly bool IsVbWrapper;
			public readonly string ConfigFile;
									
			public Wrapper( string sName, string sClassId, string sFileNameVb, string sFileNameDn, string sConfigFile, bool isVbWrapper )
			{
				this.Name = sName;
				this.ClassId = sClassId;
				this.FileNameVb = sFileNameVb;
				this.FileNameDn = sFileNameDn;
				this.ConfigFile = sConfigFile;
				this.IsVbWrapper = isVbWrapper;
            }

			internal Wrapper( DtmProgId progId )
			{
				// Name is the prog id string itself.
				this.Name = progId.ProgId;
				this.ClassId = progId.ClassId;
				this.FileNameVb = progId.FileNameVb;
				this.FileNameDn = progId.FileNameDn;
				this.ConfigFile = progId.ConfigFile;
                this.IsVbWrapper = progId.IsVbWrapper;
            }
		}
		#endregion
	}
}
