/*
 * Receives an XML error report, copies the first ErrorLog element's fields into an error_log
 * entity and saves it through the LICENS_KEYS_db Entity Framework context. The returned AddError
 * element gains a Status child at each step reached, so the last Status shows a caller how far the
 * request got. Any exception is caught rather than propagated, and it ends the trail with ERROR
 * and the exception message.
 */
using System;
using System.Linq;
using System.ServiceModel.Web;
using System.Xml.Linq;

namespace CyvoLio
{
    public class ErrorLogService : IErrorLogService
    {
        /// <summary>
        /// Only the first ErrorLog child of the posted element is read; any further ErrorLog
        /// children are ignored.
        /// </summary>
        public XElement AddError(XElement _error)
        {
            XElement returnXML = new XElement("AddError");

            try
            {
                returnXML.Add(new XElement("Status", "01"));

                // The named connection string is parsed as an Entity Framework string. Its inner
                // provider string is rebuilt with a provider-specific builder so a password key
                // can be added, and the result is written back before the context is opened.
                System.Data.EntityClient.EntityConnectionStringBuilder _entityConnectionStringBuilder = new System.Data.EntityClient.EntityConnectionStringBuilder(System.Configuration.ConfigurationManager.ConnectionStrings["LICENS_KEYS_db"].ConnectionString);

                System.Data.Common.DbConnectionStringBuilder _dbConnectionStringBuilder = System.Data.Common.DbProviderFactories.GetFactory(_entityConnectionStringBuilder.Provider).CreateConnectionStringBuilder();

                _dbConnectionStringBuilder.ConnectionString = _entityConnectionStringBuilder.ProviderConnectionString;

                _dbConnectionStringBuilder.Add("password", "<db-password>");

                _entityConnectionStringBuilder.ProviderConnectionString = _dbConnectionStringBuilder.ToString();
                using (LICENS_KEYS_db db = new LICENS_KEYS_db(_entityConnectionStringBuilder.ToString()))
                {

                    // Each field reads Element(...).Value, so a missing child element throws
                    // inside the try and produces an ERROR response. With no ErrorLog element at
                    // all, FirstOrDefault returns null and the first field access below throws the
                    // same way.
                    var tmp_error = _error.Elements("ErrorLog").Select(item_single => new
                    {
                        version = item_single.Element("version").Value
                        ,
                        licens_name = item_single.Element("licens_name").Value
                        ,
                        licens_key = item_single.Element("licens_key").Value
                        ,
                        computer = item_single.Element("computer").Value
                            ,
                        user_name = item_single.Element("user_name").Value
                        ,
                        user_id = item_single.Element("user_id").Value
                        ,
                        accounting_name = item_single.Element("accounting_name").Value
                        ,
                        accounting_id = item_single.Element("accounting_id").Value
                        ,
                        database_name = item_single.Element("database_name").Value
                        ,
                        text = item_single.Element("text").Value
                        ,
                        error_location = item_single.Element("error_location").Value
                        ,
                        error_message = item_single.Element("error_message").Value
                        ,
                        error_datetime = item_single.Element("error_datetime").Value

                }
                           ).FirstOrDefault();

                    returnXML.Add(new XElement("Status", "02"));


                    error_log _error_log = new error_log();

                    _error_log.version = tmp_error.version;
                    _error_log.licens_name = tmp_error.licens_name;
                    _error_log.licens_key = tmp_error.licens_key;
                    _error_log.computer = tmp_error.computer;

                    _error_log.user_name = tmp_error.user_name;
                    // TryParse leaves 0 on failure, so an empty or non-numeric id such as "abc" is
                    // stored as 0 rather than null.
                    int tmp_user_id; int.TryParse(tmp_error.user_id, out tmp_user_id); _error_log.user_id = tmp_user_id;
                    _error_log.accounting_name = tmp_error.accounting_name;
                    int tmp_accounting_id; int.TryParse(tmp_error.accounting_id, out tmp_accounting_id); _error_log.accounting_id = tmp_accounting_id;
                    _error_log.database_name = tmp_error.database_name;
                    _error_log.text = tmp_error.text;
                    _error_log.error_location = tmp_error.error_location;
                    _error_log.error_message = tmp_error.error_message;
                    DateTime tmp_error_datetime; DateTime.TryParse(tmp_error.error_datetime, out tmp_error_datetime);
                    // A failed parse leaves DateTime.MinValue. An unparsable timestamp, or one
                    // that is exactly MinValue, is therefore replaced by the server's local
                    // current time.
                    if (tmp_error_datetime == DateTime.MinValue)
                    {
                        tmp_error_datetime = DateTime.Now;
                    }
                    _error_log.error_datetime = tmp_error_datetime;



                    returnXML.Add(new XElement("Status", "04"));
                    db.error_log.Add(_error_log);

                    returnXML.Add(new XElement("Status", "05"));
                    // Nothing is written to the database until SaveChanges. A failure here leaves
                    // Status 05 as the last step before ERROR.
                    db.SaveChanges();

                    returnXML.Add(new XElement("Status", "OK"));
                }

            }
            catch (Exception ex)
            {
                // Beskrivelse carries only ex.Message.
                returnXML.Add(new XElement("Status", "ERROR"));
                returnXML.Add(new XElement("Beskrivelse", ex.Message));
            }


            return returnXML;
        }


    }



}
