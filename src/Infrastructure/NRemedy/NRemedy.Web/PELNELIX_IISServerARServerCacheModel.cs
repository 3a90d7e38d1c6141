/*
 * Maps the PELNELIX_IISServerARServerCache AR form to a class. Each property carries an ARField
 * attribute with the field's database ID, name and type, mirrored by public _ID and _Name
 * constants that the provider's query strings use. Setters store the value and then call
 * OnPropertyChanged with the C# property name. The serializer provider stores one row per saved
 * login here: IISServerHostName and Is_Delete scope and flag the rows, and ARServer, User,
 * Password and Authentication hold the login values.
 */
using System;
using BMC.ARSystem;
using Valravia.PELNELIX.NRemedy;

namespace Valravia.PELNELIX.NRemedy
{
    /// <summary>
	/// PELNELIX_IISServerARServerCache模型
	/// </summary>
	[ARForm(FormName = "PELNELIX_IISServerARServerCache")]
    public class PELNELIX_IISServerARServerCacheModel : ARBaseForm
	{
		/// <summary>
		/// ID为1的Field
		/// </summary>
		public const uint RequestID_ID = 1;

		/// <summary>
		/// 名称为Request ID的Field
		/// </summary>
		public const string RequestID_Name = "Request ID";

		/// <summary>
		/// RequestID is the only property here marked AREntryKey.
		/// </summary>
		[AREntryKey]
		[ARField(DatabaseID = 1, DatabaseName = "Request ID", DataType = ARType.CHAR)]
        public string RequestID
        {
            get { return _RequestID; }
            set
            {
                _RequestID = value;
                OnPropertyChanged("RequestID");
            }
        }
        private string _RequestID;

		/// <summary>
		/// ID为2的Field
		/// </summary>
		public const uint Submitter_ID = 2;

		/// <summary>
		/// 名称为Submitter的Field
		/// </summary>
		public const string Submitter_Name = "Submitter";

		[ARField(DatabaseID = 2, DatabaseName = "Submitter", DataType = ARType.CHAR)]
        public string Submitter
        {
            get { return _Submitter; }
            set
            {
                _Submitter = value;
                // Passes Submitter_Name, whose value equals the property name, so listeners get
                // the same string as from the setters that pass a literal.
                OnPropertyChanged(Submitter_Name);
            }
        }
        private string _Submitter;

		/// <summary>
		/// ID为3的Field
		/// </summary>
		public const uint CreateDate_ID = 3;

		/// <summary>
		/// 名称为Create Date的Field
		/// </summary>
		public const string CreateDate_Name = "Create Date";

		/// <summary>
		/// TIME fields map to DateTime? here; null stands for no value.
		/// </summary>
		[ARField(DatabaseID = 3, DatabaseName = "Create Date", DataType = ARType.TIME)]
        public DateTime? CreateDate
        {
            get { return _CreateDate; }
            set
            {
                _CreateDate = value;
                OnPropertyChanged("CreateDate");
            }
        }
        private DateTime? _CreateDate;

		/// <summary>
		/// ID为4的Field
		/// </summary>
		public const uint AssignedTo_ID = 4;

		/// <summary>
		/// 名称为Assigned To的Field
		/// </summary>
		public const string AssignedTo_Name = "Assigned To";

		[ARField(DatabaseID = 4, DatabaseName = "Assigned To", DataType = ARType.CHAR)]
        public string AssignedTo
        {
            get { return _AssignedTo; }
            set
            {
                _AssignedTo = value;
                OnPropertyChanged("AssignedTo");
            }
        }
        private string _AssignedTo;

		/// <summary>
		/// ID为5的Field
		/// </summary>
		public const uint LastModifiedBy_ID = 5;

		/// <summary>
		/// 名称为Last Modified By的Field
		/// </summary>
		public const string LastModifiedBy_Name = "Last Modified By";

		[ARField(DatabaseID = 5, DatabaseName = "Last Modified By", DataType = ARType.CHAR)]
        public string LastModifiedBy
        {
            get { return _LastModifiedBy; }
            set
            {
                _LastModifiedBy = value;
                OnPropertyChanged("LastModifiedBy");
            }
        }
        private string _LastModifiedBy;

		/// <summary>
		/// ID为6的Field
		/// </summary>
		public const uint ModifiedDate_ID = 6;

		/// <summary>
		/// 名称为Modified Date的Field
		/// </summary>
		public const string ModifiedDate_Name = "Modified Date";

		[ARField(DatabaseID = 6, DatabaseName = "Modified Date", DataType = ARType.TIME)]
        public DateTime? ModifiedDate
        {
            get { return _ModifiedDate; }
            set
            {
                _ModifiedDate = value;
                OnPropertyChanged("ModifiedDate");
            }
        }
        private DateTime? _ModifiedDate;

		/// <summary>
		/// ID为7的Field
		/// </summary>
		public const uint Status_ID = 7;

		/// <summary>
		/// 名称为Status的Field
		/// </summary>
		public const string Status_Name = "Status";

		/// <summary>
		/// New through Closed take 0 to 4 by C# default numbering; NoValue is pinned to -1 so it
		/// cannot collide with them.
		/// </summary>
		public enum Status_Enum
		{
			New,
			Assigned,
			Fixed,
			Rejected,
			Closed,
			NoValue=-1
		}

		[ARField(DatabaseID = 7, DatabaseName = "Status", DataType = ARType.ENUM)]
        public PELNELIX_IISServerARServerCacheModel.Status_Enum Status
        {
            get { return _Status; }
            set
            {
                _Status = value;
                OnPropertyChanged(Status_Name);
            }
        }
        /// <summary>
        /// Starts as NoValue, so a new model reports -1 rather than New (0) until Status is set.
        /// </summary>
        private PELNELIX_IISServerARServerCacheModel.Status_Enum _Status = Status_Enum.NoValue;

		/// <summary>
		/// ID为8的Field
		/// </summary>
		public const uint ShortDescription_ID = 8;

		/// <summary>
		/// 名称为Short Description的Field
		/// </summary>
		public const string ShortDescription_Name = "Short Description";

		/// <summary>
		/// The provider never sets the core fields 1 to 8, so entries it creates leave them at
		/// these defaults.
		/// </summary>
		[ARField(DatabaseID = 8, DatabaseName = "Short Description", DataType = ARType.CHAR)]
        public string ShortDescription
        {
            get { return _ShortDescription; }
            set
            {
                _ShortDescription = value;
                OnPropertyChanged("ShortDescription");
            }
        }
        private string _ShortDescription;

		/// <summary>
		/// ID为536870913的Field
		/// </summary>
		public const uint Is_Delete_ID = 536870913;

		/// <summary>
		/// 名称为Is_Delete的Field
		/// </summary>
		public const string Is_Delete_Name = "Is_Delete";

		/// <summary>
		/// The provider writes 0 for a live cached login and sets 1 when ReturnAndRemoveAll takes
		/// it. Null means the field was not set, as in the update model there, where only Is_Delete
		/// is assigned.
		/// </summary>
		[ARField(DatabaseID = 536870913, DatabaseName = "Is_Delete", DataType = ARType.INT)]
        public int? Is_Delete
        {
            get { return _Is_Delete; }
            set
            {
                _Is_Delete = value;
                OnPropertyChanged(Is_Delete_Name);
            }
        }
        private int? _Is_Delete;

		/// <summary>
		/// ID为536870914的Field
		/// </summary>
		public const uint IISServerHostName_ID = 536870914;

		/// <summary>
		/// 名称为IISServer HostName的Field
		/// </summary>
		public const string IISServerHostName_Name = "IISServer HostName";

		/// <summary>
		/// The provider fills this from Dns.GetHostName and compares it in every query, so each
		/// machine sees only its own rows. The setter passes the property name, not
		/// IISServerHostName_Name, which has a space.
		/// </summary>
		[ARField(DatabaseID = 536870914, DatabaseName = "IISServer HostName", DataType = ARType.CHAR)]
        public string IISServerHostName
        {
            get { return _IISServerHostName; }
            set
            {
                _IISServerHostName = value;
                OnPropertyChanged("IISServerHostName");
            }
        }
        private string _IISServerHostName;

		/// <summary>
		/// ID为536870915的Field
		/// </summary>
		public const uint ARServer_ID = 536870915;

		/// <summary>
		/// 名称为ARServer的Field
		/// </summary>
		public const string ARServer_Name = "ARServer";

		/// <summary>
		/// Holds the server value of a saved login; the provider maps it to and from
		/// ARLoginContextSerializer.Server.
		/// </summary>
		[ARField(DatabaseID = 536870915, DatabaseName = "ARServer", DataType = ARType.CHAR)]
        public string ARServer
        {
            get { return _ARServer; }
            set
            {
                _ARServer = value;
                OnPropertyChanged(ARServer_Name);
            }
        }
        private string _ARServer;

		/// <summary>
		/// ID为536870916的Field
		/// </summary>
		public const uint Authentication_ID = 536870916;

		/// <summary>
		/// 名称为Authentication的Field
		/// </summary>
		public const string Authentication_Name = "Authentication";

		/// <summary>
		/// Authentication, Password and User, like ARServer, receive the pool's Encrypto output
		/// unchanged, so rows hold that output rather than the plain values.
		/// </summary>
		[ARField(DatabaseID = 536870916, DatabaseName = "Authentication", DataType = ARType.CHAR)]
        public string Authentication
        {
            get { return _Authentication; }
            set
            {
                _Authentication = value;
                OnPropertyChanged(Authentication_Name);
            }
        }
        private string _Authentication;

		/// <summary>
		/// ID为536870917的Field
		/// </summary>
		public const uint Password_ID = 536870917;

		/// <summary>
		/// 名称为Password的Field
		/// </summary>
		public const string Password_Name = "Password";

		[ARField(DatabaseID = 536870917, DatabaseName = "Password", DataType = ARType.CHAR)]
        public string Password
        {
            get { return _Password; }
            set
            {
                _Password = value;
                OnPropertyChanged(Password_Name);
            }
        }
        private string _Password;

		/// <summary>
		/// ID为536870918的Field
		/// </summary>
		public const uint User_ID = 536870918;

		/// <summary>
		/// 名称为User的Field
		/// </summary>
		public const string User_Name = "User";

		/// <summary>
		/// The pool keys restored contexts by the decrypted value of this field, so two rows with
		/// the same User yield one pool entry.
		/// </summary>
		[ARField(DatabaseID = 536870918, DatabaseName = "User", DataType = ARType.CHAR)]
        public string User
        {
            get { return _User; }
            set
            {
                _User = value;
                OnPropertyChanged(User_Name);
            }
        }
        private string _User;
	}
}
