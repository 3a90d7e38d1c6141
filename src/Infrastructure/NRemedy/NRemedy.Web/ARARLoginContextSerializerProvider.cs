/*
 * Persists pooled AR login credentials in the PELNELIX_IISServerARServerCache form, one row per
 * login, tagged with this machine's host name. AddALL writes every given login as a live row
 * (Is_Delete 0) inside one bulk transaction. ReturnAndRemoveAll reads this host's live rows and
 * flags them Is_Delete 1, so a later call does not return them again. Both open a fresh
 * ARLoginContext from ARServer, AdminName and AdminPassword, so these must be set before either
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valravia.PELNELIX.NRemedy
{
    public class ARARLoginContextSerializerProvider : IARLoginContextSerializerProvider
    {
        /// <summary>
        /// Read once when the provider is built; it tags every row written and filters every read,
        /// so rows from other machines sharing the form are left alone.
        /// </summary>
        public readonly string IISServer_HostName = System.Net.Dns.GetHostName();

        public string ARServer { get; set; }

        public string AdminName { get; set; }

        public string AdminPassword { get; set; }

        public void AddALL(IEnumerable<ARLoginContextSerializer> ars)
        {
            using (var context = new ARLoginContext(ARServer, AdminName, AdminPassword))
            {
                // Entries created in the loop below are collected under this transaction until
                // SendBulkEntryTransaction; an exception inside the loop leads to
                // CancelBulkEntryTransaction first.
                context.BeginBulkEntryTransaction();
                var ARServerCacheForm = new ARProxy<PELNELIX_IISServerARServerCacheModel>(context);
                try
                {
                    foreach (var ar in ars)
                    {
                        // Values are copied as given; the pool passes them in already run through
                        // Encrypto.
                        ARServerCacheForm.CreateEntry(new PELNELIX_IISServerARServerCacheModel
                                                              {
                                                                  IISServerHostName = IISServer_HostName,
                                                                  Is_Delete = 0,
                                                                  ARServer = ar.Server,
                                                                  User = ar.User,
                                                                  Password = ar.Password,
                                                                  Authentication = ar.Authentication
                                                              });
                    }
                }
                catch (Exception ex)
                {
                    context.CancelBulkEntryTransaction();
                }
                context.SendBulkEntryTransaction();
            }
        }

        public IEnumerable<ARLoginContextSerializer> ReturnAndRemoveAll()
        {
            try
            {
                using (var context = new ARLoginContext(ARServer, AdminName, AdminPassword))
                {
                    context.BeginBulkEntryTransaction();
                    var ARServerCacheForm = new ARProxy<PELNELIX_IISServerARServerCacheModel>(context);
                    // Fetches this host's live rows before they are flagged, so the result holds
                    // the values as they were before the update.
                    var result = ARServerCacheForm.GetListEntry(StringExtensions.S(PELNELIX_IISServerARServerCacheModel.IISServerHostName_Name) + "=" + StringExtensions.D(IISServer_HostName) + "AND" + StringExtensions.S(PELNELIX_IISServerARServerCacheModel.Is_Delete_Name) + "=0",
                        null);
                    try
                    {
                        // Sets Is_Delete to 1 on every row matching the same filter, so the rows
                        // read above are not returned by a later call.
                        ARServerCacheForm.SetEntryByQuery(new PELNELIX_IISServerARServerCacheModel { Is_Delete = 1 },
                                              StringExtensions.S(PELNELIX_IISServerARServerCacheModel.IISServerHostName_Name) + "=" + StringExtensions.D(IISServer_HostName) + "AND" + StringExtensions.S(PELNELIX_IISServerARServerCacheModel.Is_Delete_Name) + "=0",
                                              BMC.ARSystem.Server.SetEntryByQuery_NoMatchOption.Create,
                                              BMC.ARSystem.Server.SetEntryByQuery_MultiMatchOption.AllMatchingEntries);

                        context.SendBulkEntryTransaction();
                    }
                    catch (Exception ex)
                    {
                        context.CancelBulkEntryTransaction();
                    }
                    return result.Select(o =>new ARLoginContextSerializer
                                            {
                                                Authentication=o.Authentication,
                                                Password=o.Password,
                                                Server=o.ARServer,
                                                User=o.User
                                            });
                }
            }
            catch (Exception ex)
            {
                // Any failure, including opening the context, yields null, which
                // InitContextPoolFromSerializer treats as nothing to load.
                return null;
            }

        }
    }
}
