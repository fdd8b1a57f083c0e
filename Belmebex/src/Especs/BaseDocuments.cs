using System;
using System.Collections.Generic;
using Belmebex.Especs.Dalc;
using Belmebex.ErrorHandling;

namespace Belmebex.Especs {
  /// <summary>
  /// A container to hold base documents.
  /// </summary>
  public class BaseDocumentCollection : System.Collections.IEnumerable {
    /// <summary>
    /// This list is kept sorted by Add; Remove leaves the remaining items in order.
    /// </summary>
    private List<BaseDocument> baseDocuments;

    /// <summary>
    /// Constructs a BaseDocumentCollection object.
    /// </summary>
    public BaseDocumentCollection() {
      baseDocuments = new List<BaseDocument>();
    }
    #region "Adds/Removes"

    /// <summary>
    /// Adds a base document to the collection.
    /// </summary>
    /// <param name="doc">The base document to add to the collection.</param>
    public void Add(BaseDocument doc) {
      baseDocuments.Add(doc);
      // The list is re-sorted after every add, so enumeration always follows the BaseDocument
      // ordering and each add costs a full sort.
      baseDocuments.Sort();
    }

    /// <summary>
    /// Checks if a given base document id has already been added to 
    /// the collection.
    /// </summary>
    /// <param name="baseDocId">The base document ID to find.</param>
    /// <returns>True if the given base document Id has been added
    /// to the collection, otherwise returns False indicating the
    /// Id hasn't been added.</returns>
    public bool ContainsBaseDocument(Int32 baseDocId) {
      BaseDocument baseDoc;
      // Only the found flag matters here; the retrieved document is discarded.
      return this.TryGetBaseDocument(baseDocId, out baseDoc);
    }

    /// <summary>
    /// Checks if a base document with a given name has been added to
    /// the collection.
    /// </summary>
    /// <param name="baseDocName">The base document name to find.</param>
    /// <returns>True if a base document with the given name has been added
    /// to the collection, else returns False indicating that there is not
    /// a base document with the given name in the collection.</returns>
    public bool ContainsBaseDocument(string baseDocName) {
      BaseDocument baseDoc;
      return this.TryGetBaseDocument(baseDocName, out baseDoc);
    }

    /// <summary>
    /// Removes a base document from the collection.
    /// </summary>
    /// <param name="doc">The base document to remove.</param>
    /// <returns>True if the base document was successfully removed, else returns
    /// False.</returns>
    public bool Remove(BaseDocument doc) {
      return baseDocuments.Remove(doc);
    }
    #endregion

    #region "Gets"

    /// <summary>
    /// Tries to return a base document from the collection by the given
    /// Id.
    /// </summary>
    /// <param name="baseDocId">The base document Id to find.</param>
    /// <param name="baseDoc">An out parameter that will contain the 
    /// BaseDocument object, if successfully retrieved; otherwise null.</param>
    /// <returns>True if a base document with the given Id was found
    /// in the collection, else False indicating that the Id was not found.</returns>
    public bool TryGetBaseDocument(Int32 baseDocId, out BaseDocument baseDoc) {
      bool found = false;
      baseDoc = null;

      // This is a linear scan that stops at the first match, so if Ids were duplicated the
      // earliest one in sort order would be returned.
      foreach (BaseDocument doc in baseDocuments) {
        if (doc.Id == baseDocId) {
          baseDoc = doc;
          found = true;
          break;
        }
      }
      return found;
    }

    /// <summary>
    /// Tries to return a base document from the collection by the given
    /// Name.
    /// </summary>
    /// <param name="name">The base document name to find.</param>
    /// <param name="baseDoc">An out parameter that will contain the 
    /// BaseDocument object, if successfully retrieved; otherwise null.</param>
    /// <returns>True if a base document with the given name was found
    /// in the collection, else False indicating that the name was not found.</returns>
    public bool TryGetBaseDocument(string name, out BaseDocument baseDoc) {
      bool found = false;
      baseDoc = null;

      foreach (BaseDocument doc in baseDocuments) {
        // Names match case-insensitively with the invariant culture, so "Master Library" and
        // "MASTER LIBRARY" count as the same name. The first match in sorted order wins.
        if (doc.GetName().Equals(name, StringComparison.InvariantCultureIgnoreCase)) {
          baseDoc = doc;
          found = true;
          break;
        }
      }
      return found;
    }

    #endregion
    /// <summary>
    /// Removes all base documents from the collection.
    /// </summary>
    public void Clear(){
      baseDocuments.Clear();
    }
    /// <summary>
    /// Gets the count of base documents in the collection.
    /// </summary>
    public int Count{
      get {return baseDocuments.Count;}
    }
    
    /// <summary>
    /// Returns an enumerator that can iterate through the collection.
    /// </summary>
    /// <returns>A System.Collections.IEnumerator that can iterate through the collection.</returns>
    public System.Collections.IEnumerator GetEnumerator() {
      return baseDocuments.GetEnumerator();
    }

  }
  /// <summary>
  /// Static class to hold base documents and their information.
  /// </summary>
  public static class BaseDocuments {

    /// <summary>
    /// There is one cache shared by the whole process. Callers holding the collection from
    /// GetBaseDocuments see it emptied whenever the cache is cleared.
    /// </summary>
    private static BaseDocumentCollection baseDocCache = new BaseDocumentCollection();

    /// <summary>
    /// Returns whether the base document exists.
    /// </summary>
    /// <param name="baseDocId">The base document ID to check for.</param>
    /// <returns>True if the base document exists, else False.</returns>
    public static bool DoesBaseDocumentExist(Int32 baseDocId) {
      return GetBaseDocuments().ContainsBaseDocument(baseDocId);
    }

    /// <summary>
    /// Returns whether the base document exists.
    /// </summary>
    /// <param name="baseDocName">The base document name to check for.</param>
    /// <returns>True if the base document exists, else False.</returns>
    public static bool DoesBaseDocumentExist(string baseDocName) {
      return GetBaseDocuments().ContainsBaseDocument(baseDocName);
    }
    /// <summary>
    /// Gets a base document object given the base document Id.
    /// </summary>
    /// <param name="baseDocId">The base document Id.</param>
    /// <returns>The base document object with the given Id.</returns>
    public static BaseDocument GetBaseDocument(Int32 baseDocId) {
      BaseDocument baseDoc;
      if (GetBaseDocuments().TryGetBaseDocument(baseDocId, out baseDoc) == true) {
        return baseDoc;
      }

      // A miss may only mean the cache predates a document added since it was loaded, so clearing
      // forces one reload from the database before giving up. There is only one retry: if the Id
      // is still missing after the reload, the exception is thrown.
      baseDocCache.Clear();
      if (GetBaseDocuments().TryGetBaseDocument(baseDocId, out baseDoc) == true) {
        return baseDoc;
      }

      throw new BaseDocumentNotFoundException(baseDocId);

    }

    /// <summary>
    /// Gets a base document object given the base document name.
    /// </summary>
    /// <param name="baseDocName">The base document name.</param>
    /// <returns>The base document object with the given name.</returns>
    public static BaseDocument GetBaseDocument(string baseDocName) {
      // This reads through the cache without the clear-and-retry used for Ids, so a document not
      // yet cached is not found by name.
      foreach (BaseDocument baseDoc in GetBaseDocuments()) {
        if (baseDoc.GetName().Equals(baseDocName, StringComparison.InvariantCultureIgnoreCase) == true) {
          return baseDoc;
        }
      }

      return null;
    }

    /// <summary>
    /// Re-stores all base documents from the database, if any base documents
    /// were to be deleted, this removes them and creates the cache fresh. 
    /// After a base document is added it calls this method, so this doesn't
    /// have to.
    /// </summary>
    public static void ReCacheBaseDocuments() {
      // Clearing first makes GetBaseDocuments see an empty cache, so the next line loads fresh
      // from the database. Documents deleted in the database therefore drop out.
      ClearBaseDocumentCache();
      GetBaseDocuments();
    }

    /// <summary>
    /// Clears the cache of base documents, so that they are reloaded
    /// from the database on next access.
    /// </summary>
    public static void ClearBaseDocumentCache() {
      baseDocCache.Clear();
    }

    /// <summary>
    /// Returns the collection of BaseDocument objects.
    /// </summary>
    /// <returns>The collection of BaseDocument objects.</returns>
    public static BaseDocumentCollection GetBaseDocuments() {
      // An empty cache is taken to mean "not loaded", so a database with no base documents is
      // queried again on every call. Clearing the collection is the only way to invalidate the
      // cache; the reference is replaced here only when it is empty.
      if (baseDocCache.Count == 0) {
        baseDocCache = BaseDocumentDalc.GetBaseDocuments();
      }

      return baseDocCache;
    }


    /// <summary>
    /// Returns the section object from the base document, given the section
    /// Id and base document id.
    /// </summary>
    /// <param name="secId">The section Id to get the section object for.</param>
    /// <param name="baseDocId">The base document Id the section belongs to.</param>
    /// <returns>A BaseDocumentSection object.</returns>
    public static BaseDocumentSection GetSection(long secId, int baseDocId) {
      // An unknown baseDocId throws BaseDocumentNotFoundException from GetBaseDocument rather than
      // returning null.
      return GetBaseDocument(baseDocId).GetSection(secId);
    }

    /// <summary>
    /// Shows a dialog that lists the different documents
    /// that currently exist and allows the user to select one.
    /// </summary>
    /// <returns>The base document the user selects, if the user
    /// does not select a base document returns null.</returns>
    public static BaseDocument ChooseBaseDocument() {
      BaseDocumentSelectionForm form = new BaseDocumentSelectionForm();

      // ShowDialog blocks until the form closes; SelectedLibrary is read afterwards whether the
      // user picked a document or cancelled.
      form.ShowDialog();

      return form.SelectedLibrary;
    }

    /// <summary>
    /// Creates a document with the given parameters and the current
    /// Especs server's version as the schema version. 
    /// </summary>
    /// <param name="baseDocumentName">The name of the base document,
    /// e.g. "Master Library"</param>
    /// <param name="databaseName">The name of the base document
    /// database, e.g. "MasterLibraryV1", not including the "mdf"</param>
    /// <param name="masterFormat">The MasterFormat of the document</param>
    /// <param name="baseDocumentVersion">The version of the base document,
    /// which is only stored for tracking purposes.</param>
    /// <param name="baseDocumentId">The base document Id for this document.
    /// Must be a unique value.</param>
    /// <returns>The BaseDocument object</returns>
    public static BaseDocument Create(string baseDocumentName, string databaseName, MasterFormat masterFormat, 
      string baseDocumentVersion, int baseDocumentId) {

      // The schema version comes from the active server at the time of the call, so documents
      // created against different servers can carry different schema versions.
      string schemaVersion = Belmebex.Connectivity.Servers.ActiveServer.GetEspecsServerVersion();

      return Create(baseDocumentName, databaseName, masterFormat, baseDocumentVersion, schemaVersion, baseDocumentId);
    }

    /// <summary>
    /// Creates a document with the given parameters. 
    /// </summary>
    /// <param name="baseDocumentName">The name of the base document,
    /// e.g. "Master Library"</param>
    /// <param name="databaseName">The name of the base document
    /// database, e.g. "MasterLibraryV1", not including the "mdf"</param>
    /// <param name="masterFormat">The MasterFormat of the document</param>
    /// <param name="baseDocumentVersion">The version of the base document,
    /// which is only stored for tracking purposes.</param>
    /// <param name="schemaVersion">The schema version of the document.</param>
    /// <param name="baseDocumentId">The base document Id for this document.
    /// Must be a unique value.</param>
    /// <returns>The BaseDocument object</returns>
    public static BaseDocument Create(string baseDocumentName, string databaseName, 
      MasterFormat masterFormat, string baseDocumentVersion, string schemaVersion, int baseDocumentId) {

      // The name and database name are rejected when null or empty. Other arguments go straight to
      // the database call.
      if (String.IsNullOrEmpty(baseDocumentName))
        throw new ArgumentException("Cannot create a base document with no name.");
      if (String.IsNullOrEmpty(databaseName))
        throw new ArgumentException("Cannot create a base document with no database name.");

      // These clash checks run against the cache as last loaded, so a document added elsewhere
      // since then is only caught if the database rejects it. Names are checked before Ids, so a
      // request that clashes on both reports the name.
      if (DoesBaseDocumentExist(baseDocumentName))
        throw new ArgumentException(string.Format(
          "Cannot create document master {0}; a document master with that name already exists.",
          baseDocumentName));

      if (DoesBaseDocumentExist(baseDocumentId))
        throw new ArgumentException(string.Format(
          "Cannot create document master with ID {0}; a document master with that ID already exists.",
          baseDocumentId));

      BaseDocumentDalc.CreateBaseDocument(baseDocumentName, databaseName, masterFormat, 
        baseDocumentVersion, schemaVersion, baseDocumentId);

      // The cache is rebuilt here so the new document is visible to the lookup below and to every
      // later caller of GetBaseDocuments.
      ReCacheBaseDocuments();

      // The new document is looked up by name, matched without regard to case, because the name
      // was just checked to be unique.
      return BaseDocuments.GetBaseDocument(baseDocumentName);
    }

    /// <summary>
    /// Gets the default divisions used for new documents.
    /// </summary>
    /// <param name="format">The MasterFormat of the divisions to retrieve.</param>
    /// <returns>A collection of divisions.</returns>
    public static DivisionCollection GetDefaultDivisions(Belmebex.Especs.MasterFormat format) {
      // A MasterFormat value of zero is treated as "not specified" and rejected before any
      // database access.
      if (format == 0)
        throw new ArgumentException(string.Format(
          "A valid MasterFormat must be specified.", "format"));

      return BaseDocumentDalc.GetDefaultDivisions(format);
    }

    /// <summary>
    /// Sets the default divisions used for new documents of the given MasterFormat.
    /// </summary>
    /// <param name="divisions">The new default divisions.</param>
    /// <param name="format">The MasterFormat of the divisions to set.</param>
    public static void SetDefaultDivisions(DivisionCollection divisions, 
      Belmebex.Especs.MasterFormat format) {

      // Format is checked before divisions, so a call with both invalid reports the format.
      if (format == 0)
        throw new ArgumentException(string.Format(
          "A valid MasterFormat must be specified.", "format"));
      if (divisions == null)
        throw new ArgumentNullException("divisions");

      BaseDocumentDalc.SetDefaultDivisions(divisions, format);
    }

    /// <summary>
    /// Adds the given division to the default division records.
    /// </summary>
    /// <param name="division">The division to add.</param>
    public static void AddDefaultDivision(Division division) {
      if (division == null)
        throw new ArgumentNullException("division");

      BaseDocumentDalc.InsertDefaultDivision(division);
    }

    /// <summary>
    /// Determines the base document ID a custom base document should use.
    /// </summary>
    /// <returns>A unique base document ID for a new custom base document.</returns>
    public static int GetNextCustomBaseDocumentId() {
      // Custom Ids and UFGS Ids are each requested with their own bounds in the calls below.
      return BaseDocumentDalc.GetNextBaseDocumentId(
        1000);
    }

    /// <summary>
    /// Determines the base document ID a UFGS base document should use.
    /// </summary>
    /// <returns>A unique base document ID for a new UFGS base document.</returns>
    public static int GetNextUfgsBaseDocumentId() {
      return BaseDocumentDalc.GetNextBaseDocumentId(
        800, 899);
    }
  }
}
