/*
 * Declares the WCF service contract for visitor log records: listing signed-in, signed-out or all
 * visitor users, looking one up, filtering by date range and saving one, each as a request-reply
 * call with serialized arguments.
 */
using Raldalio.Entity.Items;
using System.Collections.Generic;
using System.ServiceModel;

namespace Raldalio.WCF.Contracts
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IVisitorLogContract
    {
        [OperationContract]
        void Test();

        [OperationContract]
        List<VisitorLogUser> GetSignedInUsers();

        [OperationContract]
        List<VisitorLogUser> GetSignedOutUsers();

        [OperationContract]
        VisitorLogUser GetUsersById(int userId);

        [OperationContract]
        List<VisitorLogUser> GetUsers();

        [OperationContract]
        List<VisitorLogUser> GetUsersByDateRange(System.DateTime start, System.DateTime end);

        [OperationContract]
        int UpdateUser(VisitorLogUser user, int id);

    }
}
