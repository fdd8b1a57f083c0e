using System.Text;

namespace Belmebex.Connectivity
{
	// Represents a Data Source Name (DSN), which describes an Open Database Connectivity (ODBC)
	// data source.
	// See http://msdn.microsoft.com/en-us/library/ms714069.aspx for more info.
	public class Dsn
	{
		// DSN name used by SPECS.
		public static readonly string EspecsDsnName = "ESPECS40";

		// DSN description used by SPECS.
		public static readonly string EspecsDsnDescription = "Connection to the e-SPECS Server.";

		// Istantiates a new DSN.
		public Dsn( string serverAddress, bool system, bool useWindowsAuthentication )
		{
			// Name always starts as EspecsDsnName; callers building a DSN for another entry must
			// set Name afterwards.
			Name = EspecsDsnName;
			Server = serverAddress;
			System = system;
			WindowsAuthentication = useWindowsAuthentication;
			Login = "";
			Password = "";
			Port = -1;
			Description = EspecsDsnDescription;
		}

		// Gets or sets the name of the DSN.
		public string Name{ get; set; }

		// Gets or sets the address (or IP) of the server.
		public string Server{ get; set; }

		// Indicates if the DSN is a System DSN or a User DSN.
		public bool System{ get; set; }

		// Gets or sets a value inidicating whether to use Windows Authentication
		// or SQL Server Authentication to connect to the server.
		public bool WindowsAuthentication{ get; set; }

		// Gets or sets the login to connect using SQL Server Authentication.
		public string Login{ get; set; }

		// Gets or sets the password to connect to SQL server Authentication.
		public string Password{ get; set; }

		// Gets or sets the DSN description.
		public string Description{ get; set; }

		// Gets or sets the port to connect.
		public int Port{ get; set; }

		// Returns the string that creates the DSN.
		public string AttributeString {
			get {
				var sb = new StringBuilder();
				// Each key=value pair ends with a null character, the format SQLConfigDataSource
				// takes for its attribute list.
				sb.AppendFormat("DSN={0}\0Description={1}\0", Name, Description);

				// A port of -1 (the constructor default) means no explicit port. Any port of 0 or
				// above adds the TCP/IP network library and an address of server and port, e.g.
				// Server "db01" with Port 1433 gives "Address=db01,1433".
				if ( Port > -1 )
					sb.AppendFormat("Network=DBMSSOCN\0Address={0},{1}\0", Server, Port);

				sb.AppendFormat("Server={0}\0", Server);

				if ( WindowsAuthentication )
					sb.Append("Trusted_Connection=yes\0");

				// This extra null ends the list, so the string always closes with two nulls.
				sb.Append("\0");

				return sb.ToString();
			}
		}

		// Returns the connection string of the database.
		public string ConnectionString {
			get {
				var sb = new StringBuilder();
				sb.AppendFormat("DSN={0};", Name);

				if ( Port > -1 )
					sb.AppendFormat("Network=DBMSSOCN;Address={0},{1};", Server, Port);

				sb.AppendFormat("Server={0};", Server);

				// Login and password are inserted as given, with no quoting.
				if ( WindowsAuthentication )
					sb.Append("Trusted_Connection=yes;");
				else
					sb.AppendFormat("Uid={0};Pwd={1};", Login, Password);

				return sb.ToString();
			}
		}

		// Returns the name of this object.
		public override string ToString()
		{
			return Name;
		}
	}
}
