using System.Linq;
using System.Xml.Serialization;

namespace Belmebex.Especs
{
	public class BaseDocumentDivision : Division
	{
		#region Fields
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor to initialize the object with default values
		/// for Key properties.
		/// </summary>
		public BaseDocumentDivision()
			: this(-1, string.Empty, null)
		{
		}

		public BaseDocumentDivision(int divId, string divTitle, BaseDocument bd)
			: base(divId, divTitle, MasterFormat.Unknown)
		{
			BaseDocument = bd;
		}
		#endregion

		#region Properties
		[XmlIgnore]
		public BaseDocument BaseDocument { get; private set; }

		[XmlIgnore]
		public override MasterFormat MasterFormat
		{
			get
			{
				// A division built without a base document, as the parameterless constructor
				// does, reports Unknown; GetParentID guards against that case in the same way.
				return BaseDocument != null ? BaseDocument.GetFormat() : MasterFormat.Unknown;
			}
			set
			{
				// do nothing. the master format is derived from the basedocument object and cannot be changed on the BaseDocumentDivision object.
			}
		}
		#endregion

		/// <summary>
		/// The copy keeps Id and Title but binds to the given base document, so its MasterFormat
		/// follows the new owner.
		/// </summary>
		public virtual BaseDocumentDivision GetCopy(BaseDocument baseDocument)
		{
			return new BaseDocumentDivision(Id, Title, baseDocument);
		}

		public override MasterFormat GetMasterFormat()
		{
			return MasterFormat;
		}

		public override string GetParentID()
		{
			if (BaseDocument != null) {
				return BaseDocument.GetID();
			} else {
				return string.Empty;
			}
		}
	}
}
