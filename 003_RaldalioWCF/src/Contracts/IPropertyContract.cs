/*
 * Declares the WCF operations for property records: one Update call per property kind (history,
 * cars, mobile numbers, services, keys, hop cards, desktops, laptops, mobiles) and GetAll calls
 * for every kind except history, plus reads of all property or of one user's property. Each kind
 * is its own entity type, so each needs its own operation. Every Update carries an auditUserId and
 * returns an int.
 */
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Raldalio.WCF.Contracts
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IPropertyContract
    {
       /// <summary>
       /// The default of null for property is not carried into WCF metadata, so clients generated
       /// from the service must pass this argument explicitly.
       /// </summary>
       [OperationContract]
         int UpdateHistoryProperty(PropertyHistory history, int auditUserId, Property property = null);

       [OperationContract]
        int UpdateCarProperty(PropertyCar car, int auditUserId);

        [OperationContract]
        int UpdateMoblieNumberProperty(MoblieNumberProperty Number, int auditUserId);

        [OperationContract]
        int UpdatePropertyService(PropertyServices Service, int auditUserId);

        [OperationContract]
        int UpdateKeyProperty(PropertyKeys key, int auditUserId);

        [OperationContract]
        int UpdateHopcardProperty(PropertyHopCard hopcard, int auditUserId);

        [OperationContract]
        int UpdateDesktopProperty(PropertyDesktop desktop, int auditUserId);

        [OperationContract]
        int UpdateLaptopProperty(PropertyLaptop laptop, int auditUserId);

        [OperationContract]
        int UpdateMoblieProperty(PropertyMobile moblie, int auditUserId);
        
        /// <summary>
        /// The list is typed as the base Property, so derived property kinds can reach a client
        /// only if the data contract declares them as known types.
        /// </summary>
        [OperationContract]
        List<Property> GetAllPropertyByUserId(int userId);

        [OperationContract]
        List<Property> GetAllProperty();

        [OperationContract]
        List<PropertyCar> GetAllCars();

        [OperationContract]
        List<PropertyServices> GetAllPropertyServices();

        [OperationContract]
        List<PropertyKeys> GetAllKeys();

        [OperationContract]
        List<PropertyHopCard> GetAllHopCards();

        [OperationContract]
        List<PropertyDesktop> GetAllDesktops();

        [OperationContract]
        List<PropertyLaptop> GetAllLaptops();

        [OperationContract]
        List<PropertyMobile> GetAllMobiles();

        [OperationContract]
        List<MoblieNumberProperty> GetAllMobileNumbers();
    }
}
