/*
 * Two asynchronous reporting operations run blocking database work on a thread-pool task and
 * return fully built lists. The first reads the first result table of a stored procedure into user
 * entities. The second asks a database context created for the call for service lines that can be
 * invoiced for a user and invoicing type, then disposes that context once the task finishes.
 */
using Raldalio.WCF.Contracts;
using Raldalio.Entity.Entity;
using System.Collections.Generic;
using System;
using System.Linq;
using System.ServiceModel;
using System.Data;
using System.Threading.Tasks;
using Raldalio.Entity.ModelEntity;
using Raldalio.Utilities.Helpers;
using Raldalio.Data;
using MySql.Data.MySqlClient;
using Raldalio.Entity.CustomView;
using Raldalio.Entity.View;

namespace Raldalio.WCF.Services
{
    public partial class AsyncReportingService : IAsyncReportingContract
    {


        public async Task<List<UserEntity>> getPendingUsers()
        {
           
            var result = await Task.Run(() =>
            {
                List<UserEntity> userEntities = new List<UserEntity>();
                // The procedure gets no parameters, and only Tables[0] is read, so the procedure
                // must return at least one table or the indexing throws.
                var refDt = DataAccessHelper.Instance.SelectAsyncStore("SP_AppPendingUsers", null);
                // With zero rows the empty list is returned.
                if (refDt.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow item in refDt.Tables[0].Rows)
                    {
                        // A DBNull LoginId becomes an empty string through ToString, while DBNull
                        // in UserId or CreatedDate makes Convert throw.
                        UserEntity newNotesView = new UserEntity()
                        {
                            UserId = Convert.ToInt32(item["UserId"]),
                            FirstName = item["LoginId"].ToString().Trim() ?? "",
                            CreatedDate = Convert.ToDateTime(item["CreatedDate"])

                        };
                        userEntities.Add(newNotesView);
                    
                    }
                    
                 

                }

                return userEntities;
            });


            return result;
        }

        /// <summary>
        /// Añadido el parámetro InvoicingType a la función
        /// getValidServiceLinesForInvoiceGeneration
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="invoicingType"></param>
        /// <returns></returns>
        public async Task<List<ServiceLineEntity>> getValidServiceLinesForInvoiceGeneration(int userId, Raldalio.Shared.Enums.Service.InvoicingType invoicingType)
        {
            RaldalioDevDB db = new RaldalioDevDB();
            var result = await Task.Run(() =>
            {
                // ToList runs the query inside the task, so enumeration finishes before the
                // context is disposed.
                return db.getValidServiceLinesForInvoiceGeneration(userId, invoicingType).ToList();
            });
            db.Dispose();
            return result;
        }
    }
}
