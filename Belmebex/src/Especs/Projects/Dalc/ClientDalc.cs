/*
 * Reads and writes client records, which its messages call project groups, in the Clients table
 * and in the tables that refer to a client by its login name. Each public method opens its own
 * connection from ActiveServer and disposes of it when done. Queries are parameterized through
 * Connection.AddParameter followed by Connection.FormatParameters. Create and rename first look up
 * the target login and throw EntityAlreadyExistsException if it is taken. Rename and delete run
 * their multi-table changes in one transaction that is rolled back on any exception. The private
 * helpers reuse the caller's command, replacing its text and parameters.
 */
using System;
using System.Data;
using System.Linq;
using Belmebex.Utilities;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;

namespace Belmebex.Especs.Projects.Dalc {
  /// <summary>
  /// Holds no state of its own; every call works against whatever server ActiveServer currently
  /// points to.
  /// </summary>
  internal static class ClientDalc {
      /// <summary>
      /// Returns one Client per Clients row, built from the numeric Id and the ClientLogin column
      /// aliased as Name. Rows are returned in whatever order the database yields.
      /// </summary>
      internal static ClientCollection GetClients() {
          ClientCollection clients = new ClientCollection();
          using (IDbConnection connection = ActiveServer.GetConnection()) {
              IDbCommand cmd = connection.CreateCommand();
              cmd.CommandText = "SELECT Id, ClientLogin as Name from Clients";
              using (IDataReader reader = cmd.ExecuteReader()) {
                  while (reader.Read()) {
                      int id = OurConvert.ToInt(reader["Id"]);
                      // Leading and trailing spaces are stripped before the emptiness test, so a
                      // login of "  " becomes "" and is skipped.
                      string name = OurConvert.ToString(reader["Name"]).Trim();
                      // Rows with a blank login are dropped rather than turned into nameless
                      // clients, so the collection can hold fewer items than the table has rows.
                      if (null != name && String.Empty != name) {
                          Client client = new Client(id, name);
                          clients.Add(client);
                      }
                  }
              }
          }
          return clients;
      }

      /// <summary>
      /// Fills client.Parameters in place, matching on client.Name against ClientLogin rather than
      /// on the numeric id.
      /// </summary>
      internal static void GetClientParameters(Client client) {
          using (IDbConnection connection = ActiveServer.GetConnection()) {
              IDbCommand cmd = connection.CreateCommand();
              cmd.CommandText = "SELECT [id], [ClientName], [ClientAddress], [ClientSuite], [ClientCity], [ClientState], [ClientZip], [ClientCountry], [ClientPhone], [ClientFax], [ClientContact], [ClientEmail], [StyleGuideID] from Clients ";
              cmd.CommandText += "WHERE ClientLogin = @clientlogin";
              Connection.AddParameter(cmd, @"@clientlogin", client.Name);
              // Unlike the other methods, this call passes the server's connection type to
              // FormatParameters.
              Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
              using (IDataReader reader = cmd.ExecuteReader()) {
                  // Only the first matching row is read. If no row matches, client.Parameters
                  // keeps whatever values it already held, and no error is raised.
                  if (reader.Read()) {
                      client.Parameters.ID = OurConvert.ToInt(reader[@"id"]);
                      client.Parameters.ClientName = OurConvert.ToString(reader[@"ClientName"]).Trim();
                      client.Parameters.ClientAddress = OurConvert.ToString(reader[@"ClientAddress"]).Trim();
                      client.Parameters.ClientSuite = OurConvert.ToString(reader[@"ClientSuite"]).Trim();
                      client.Parameters.ClientCity = OurConvert.ToString(reader[@"ClientCity"]).Trim();
                      client.Parameters.ClientState = OurConvert.ToString(reader[@"ClientState"]).Trim();
                      client.Parameters.ClientZip = OurConvert.ToString(reader[@"ClientZip"]).Trim();
                      client.Parameters.ClientCountry = OurConvert.ToString(reader[@"ClientCountry"]).Trim();
                      client.Parameters.ClientPhone = OurConvert.ToString(reader[@"ClientPhone"]).Trim();
                      client.Parameters.ClientFax = OurConvert.ToString(reader[@"ClientFax"]).Trim();
                      client.Parameters.ClientContact = OurConvert.ToString(reader[@"ClientContact"]).Trim();
                      client.Parameters.ClientEmail = OurConvert.ToString(reader[@"ClientEmail"]).Trim();
                      // Each text field is trimmed and both ids go through OurConvert.ToInt, so
                      // the in-memory values can differ from the stored padded text.
                      client.Parameters.ClientStyleGuideID = OurConvert.ToInt(reader[@"StyleGuideID"]);
                  }
              }
          }
      }

      /// <summary>
      /// Inserts a new Clients row whose ClientLogin is clientName and then reads it back. Throws
      /// EntityAlreadyExistsException without writing anything if that login already exists.
      /// </summary>
      internal static Client CreateClient(string clientName, ClientParameters clientParameters) {
          using (IDbConnection connection = ActiveServer.GetConnection()) {
              IDbCommand cmd = connection.CreateCommand();

              // The existence check and the insert share one command object, so the check's text
              // and parameter are overwritten below.
              if (DoesClientExist(cmd, clientName)) {
                  throw new EntityAlreadyExistsException(@"Could not create project group """ + clientName + @""" because a project group with that name already exists.");
              }

              // Drops the @clientLogin parameter left by DoesClientExist. Without this, the insert
              // would carry a stale duplicate alongside its own @clientLogin.
              cmd.Parameters.Clear();
              cmd.CommandText = @"INSERT INTO Clients (ClientLogin,    ClientName,     ClientAddress,  ClientSuite,    ClientCity, ClientState,    ClientZip,  ClientCountry,  ClientPhone,    ClientFax,  ClientContact,  ClientEmail,    ClientFont,     ClientHeader,   ClientFooter,   HeaderGraphic,  FooterGraphic,  HeaderFontSize,     FooterFontSize,     StyleGuideID,   StyleGuideDate)  VALUES            (@clientLogin,   @clientName,    @clientAddress, @clientSuite,   @clientCity, @clientState,  @clientZip, @clientCountry, @clientPhone,   @clientFax, @clientContact, @clientEmail,   @clientFont,    @clientHeader,  @clientFooter,  @headerGraphic, @footerGraphic, @headerFontSize,    @footerFontSize,    @styleGuideID,  @styleGuideDate)";

              Connection.AddParameter(cmd, "@clientLogin", clientName);
              Connection.AddParameter(cmd, "@clientName", clientParameters.ClientName);
              Connection.AddParameter(cmd, "@clientAddress", clientParameters.ClientAddress);
              Connection.AddParameter(cmd, "@clientSuite", clientParameters.ClientSuite);
              Connection.AddParameter(cmd, "@clientCity", clientParameters.ClientCity);
              Connection.AddParameter(cmd, "@clientState", clientParameters.ClientState);
              Connection.AddParameter(cmd, "@clientZip", clientParameters.ClientZip);
              Connection.AddParameter(cmd, "@clientCountry", clientParameters.ClientCountry);
              Connection.AddParameter(cmd, "@clientPhone", clientParameters.ClientPhone);
              Connection.AddParameter(cmd, "@clientFax", clientParameters.ClientFax);
              Connection.AddParameter(cmd, "@clientContact", clientParameters.ClientContact);
              Connection.AddParameter(cmd, "@clientEmail", clientParameters.ClientEmail);
              // The font, header, footer, graphic and font-size columns are not taken from
              // clientParameters. A new client always starts with empty strings and zeros for
              // them.
              Connection.AddParameter(cmd, "@clientFont", string.Empty);
              Connection.AddParameter(cmd, "@clientHeader", string.Empty);
              Connection.AddParameter(cmd, "@clientFooter", string.Empty);
              Connection.AddParameter(cmd, "@headerGraphic", 0);
              Connection.AddParameter(cmd, "@footerGraphic", 0);
              Connection.AddParameter(cmd, "@headerFontSize", 0);
              Connection.AddParameter(cmd, "@footerFontSize", 0);
              Connection.AddParameter(cmd, "@styleGuideID", clientParameters.ClientStyleGuideID);
              // StyleGuideDate records the local time at which the row was created.
              Connection.AddParameter(cmd, "@styleGuideDate", DateTime.Now);
              Connection.FormatParameters(cmd);

              cmd.ExecuteNonQuery();

              // The read-back gives the caller a Client carrying the Id the database assigned,
              // which the insert itself does not return.
              return GetClient(cmd, clientName);
          }
      }

      /// <summary>
      /// Looks up a single client by login on the given command and returns null when no row
      /// matches. It clears and replaces the command's parameters and text, so the caller's
      /// previous command setup is lost.
      /// </summary>
      private static Client GetClient(IDbCommand cmd, string clientName) {
          cmd.Parameters.Clear();
          cmd.CommandText = @"SELECT Id, ClientLogin FROM Clients WHERE ClientLogin = @clientName";

          Connection.AddParameter(cmd, "@clientName", clientName);
          Connection.FormatParameters(cmd);

          using (IDataReader cltReader = cmd.ExecuteReader()) {
              if (cltReader.Read()) {
                  int id = OurConvert.ToInt(cltReader["Id"]);
                  string name = OurConvert.ToString(cltReader["ClientLogin"]).Trim();
                  return new Client(id, name);
              } else {
                  return null;
              }
          }
      }

      /// <summary>
      /// Reports whether any Clients row has the given login. ExecuteScalar yields null only when
      /// the query returns no rows, so any match, even one with a DBNull Id, counts as existing.
      /// </summary>
      private static bool DoesClientExist(IDbCommand cmd, string clientName) {
          cmd.Parameters.Clear();
          cmd.CommandText = @"SELECT Id FROM Clients WHERE ClientLogin = @clientLogin";

          Connection.AddParameter(cmd, "@clientLogin", clientName);
          Connection.FormatParameters(cmd);

          return (cmd.ExecuteScalar() != null);
      }

      /// <summary>
      /// Changes a client's login and rewrites every listed table that stores that name, so related
      /// rows follow the client. Renaming "A" to "B" when "B" already exists throws before anything
      /// is written.
      /// </summary>
      internal static void RenameClient(string currentName, string newName) {
          IDbTransaction transaction = null;
          try {
              using (IDbConnection connection = ActiveServer.GetConnection()) {
                  IDbCommand cmd = connection.CreateCommand();

                  // This check runs before the transaction begins, so it is not part of the
                  // transaction that covers the updates.
                  if (DoesClientExist(cmd, newName)) {
                      throw new EntityAlreadyExistsException(string.Format(@"Could not rename project group ""{0}"" to ""{1}"" because project group ""{1}"" already exists.", currentName, newName));
                  }

                  // The transaction is begun only after the check passes. The command is then
                  // enlisted in it so that every update below commits or rolls back together.
                  transaction = connection.BeginTransaction();
                  cmd.Transaction = transaction;

                  // Change ClientLogin in Clients.
                  cmd.Parameters.Clear();
                  // The Clients row is renamed first. An unknown currentName simply updates zero
                  // rows here and in every later statement, without error.
                  cmd.CommandText = "UPDATE Clients SET ClientLogin = @newName WHERE ClientLogin = @currentName";
                  Connection.AddParameter(cmd, "@newName", newName);
                  Connection.AddParameter(cmd, "@currentName", currentName);
                  Connection.FormatParameters(cmd);
                  cmd.ExecuteNonQuery();

                  // Change ClientName in Abbreviations.
                  cmd.Parameters.Clear();
                  cmd.CommandText = "UPDATE Abbreviations SET ClientName = @newName WHERE ClientName = @currentName";
                  Connection.AddParameter(cmd, "@newName", newName);
                  Connection.AddParameter(cmd, "@currentName", currentName);
                  Connection.FormatParameters(cmd);
                  cmd.ExecuteNonQuery();

                  // Change ClientName in BindingData.
                  cmd.Parameters.Clear();
                  cmd.CommandText = "UPDATE BindingData SET ClientName = @newName WHERE ClientName = @currentName";
                  Connection.AddParameter(cmd, "@newName", newName);
                  Connection.AddParameter(cmd, "@currentName", currentName);
                  Connection.FormatParameters(cmd);
                  cmd.ExecuteNonQuery();

                  // Change BindingValue in BindingData.
                  cmd.Parameters.Clear();
                  // This rewrites BindingValue in addition to ClientName. Any binding whose value
                  // equals the old name is changed, whatever its ClientName.
                  cmd.CommandText = "UPDATE BindingData SET BindingValue = @newName WHERE BindingValue = @currentName";
                  Connection.AddParameter(cmd, "@newName", newName);
                  Connection.AddParameter(cmd, "@currentName", currentName);
                  Connection.FormatParameters(cmd);
                  cmd.ExecuteNonQuery();

                  // Change ClientName in IgnoreBin.
                  cmd.Parameters.Clear();
                  cmd.CommandText = "UPDATE IgnoreBin SET ClientName = @newName WHERE ClientName = @currentName";
                  Connection.AddParameter(cmd, "@newName", newName);
                  Connection.AddParameter(cmd, "@currentName", currentName);
                  Connection.FormatParameters(cmd);
                  cmd.ExecuteNonQuery();

                  cmd.Parameters.Clear();
                  cmd.CommandText = "UPDATE ProjectData SET ClientName = @newName WHERE ClientName = @currentName";
                  Connection.AddParameter(cmd, "@newName", newName);
                  Connection.AddParameter(cmd, "@currentName", currentName);
                  Connection.FormatParameters(cmd);
                  cmd.ExecuteNonQuery();

                  cmd.Parameters.Clear();
                  cmd.CommandText = "UPDATE Projects SET ClientName = @newName WHERE ClientName = @currentName";
                  Connection.AddParameter(cmd, "@newName", newName);
                  Connection.AddParameter(cmd, "@currentName", currentName);
                  Connection.FormatParameters(cmd);
                  cmd.ExecuteNonQuery();

                  // Committing inside the using block ensures the commit happens before the
                  // connection is disposed.
                  transaction.Commit();
              }
          } catch (Exception txe) {
              // The catch runs for failures anywhere in the try, including the existence check.
              // The original exception is rethrown after rollback so callers still see it.
              Connection.RollBackTransaction(transaction);
              throw;
          }
      }

      /// <summary>
      /// Overwrites the descriptive fields of the row with the given numeric id. ClientLogin is not
      /// touched here; renaming goes through RenameClient so that the dependent tables stay in
      /// step.
      /// </summary>
      internal static void UpdateClientParameters(int clientId, ClientParameters clientParameters) {
          using (IDbConnection connection = ActiveServer.GetConnection()) {
              IDbCommand cmd = connection.CreateCommand();

              // If no row has that id, the update affects zero rows and the method returns
              // normally.
              cmd.CommandText = "UPDATE Clients SET ClientName = @clientName, ClientAddress = @clientAddress, ClientSuite = @clientSuite, ClientCity = @clientCity, ClientState = @clientState, ClientZip = @clientZip, ClientCountry = @clientCountry, ClientPhone = @clientPhone, ClientFax = @clientFax, ClientContact = @clientContact, ClientEmail = @clientEmail, StyleGuideID = @styleGuideID WHERE id = @clientId";
              Connection.AddParameter(cmd, "@clientName", clientParameters.ClientName);
              Connection.AddParameter(cmd, "@clientAddress", clientParameters.ClientAddress);
              Connection.AddParameter(cmd, "@clientSuite", clientParameters.ClientSuite);
              Connection.AddParameter(cmd, "@clientCity", clientParameters.ClientCity);
              Connection.AddParameter(cmd, "@clientState", clientParameters.ClientState);
              Connection.AddParameter(cmd, "@clientZip", clientParameters.ClientZip);
              Connection.AddParameter(cmd, "@clientCountry", clientParameters.ClientCountry);
              Connection.AddParameter(cmd, "@clientPhone", clientParameters.ClientPhone);
              Connection.AddParameter(cmd, "@clientFax", clientParameters.ClientFax);
              Connection.AddParameter(cmd, "@clientContact", clientParameters.ClientContact);
              Connection.AddParameter(cmd, "@clientEmail", clientParameters.ClientEmail);
              // Only these twelve columns change. Font, header, footer, graphic and StyleGuideDate
              // values set at creation remain as they were.
              Connection.AddParameter(cmd, "@styleGuideID", clientParameters.ClientStyleGuideID);
              Connection.AddParameter(cmd, "@clientId", clientId);
              Connection.FormatParameters(cmd);
              cmd.ExecuteNonQuery();
          }
      }

      /// <summary>
      /// Removes a client and the data keyed by its name. Its projects go first, one by one through
      /// ProjectDalc, and then the name-keyed rows are deleted in a single transaction.
      /// </summary>
      internal static void DeleteClient(string clientName) {
          // The project deletions run before the transaction below begins, so they are not covered
          // by its rollback.
          foreach (Project project in ProjectDalc.GetProjects(clientName)) {
              ProjectDalc.DeleteProject(project.GetId());
          }
          using (IDbConnection connection = ActiveServer.GetConnection()) {
              IDbTransaction transaction = null;
              try {
                  // The transaction is begun before the command is created, and the command is
                  // enlisted immediately so that all four deletes share it.
                  transaction = connection.BeginTransaction();
                  IDbCommand cmd = connection.CreateCommand();
                  cmd.Transaction = transaction;

                  cmd.CommandText = "DELETE FROM Abbreviations WHERE ClientName = @clientName";
                  Connection.AddParameter(cmd, "@clientName", clientName);
                  Connection.FormatParameters(cmd);
                  cmd.ExecuteNonQuery();

                  cmd.Parameters.Clear();
                  cmd.CommandText = "DELETE FROM IgnoreBin WHERE ClientName = @clientName";
                  Connection.AddParameter(cmd, "@clientName", clientName);
                  Connection.FormatParameters(cmd);
                  cmd.ExecuteNonQuery();

                  cmd.Parameters.Clear();
                  cmd.CommandText = "DELETE FROM BindingData WHERE ClientName = @clientName";
                  Connection.AddParameter(cmd, "@clientName", clientName);
                  Connection.FormatParameters(cmd);
                  cmd.ExecuteNonQuery();

                  cmd.Parameters.Clear();
                  // The Clients row is deleted last, after the Abbreviations, IgnoreBin and
                  // BindingData rows that carry the same name.
                  cmd.CommandText = "DELETE FROM Clients WHERE ClientLogin = @clientName";
                  Connection.AddParameter(cmd, "@clientName", clientName);
                  Connection.FormatParameters(cmd);
                  cmd.ExecuteNonQuery();

                  transaction.Commit();
              } catch (Exception txe) {
                  // Any failure in the deletes undoes the ones already run in this transaction,
                  // and the exception is then rethrown to the caller.
                  Connection.RollBackTransaction(transaction);
                  throw;
              }
          }
      }
  }
}
