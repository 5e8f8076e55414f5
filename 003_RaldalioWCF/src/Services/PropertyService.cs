/*
 * Adds, updates and reads property records such as cars, keys, hop cards, desktops, laptops,
 * mobiles and mobile numbers, along with their history and service entries. Each write method maps
 * the incoming object to an entity, opens its own context from DbContextFactory and treats an Id
 * of 0 as an insert and anything else as an update. It saves, then records an audit entry through
 * AuditTrail on that same context. UpdateHistoryProperty saves the history row first, then hands
 * any property it was given to the matching typed write method, which opens a second context. Read
 * methods load eagerly, map to contract objects and return lists.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Drawing.Text;
using Raldalio.Utilities;
using Raldalio.Entity;
using Raldalio.WCF.Contracts;



namespace Raldalio.WCF.Services
{
    /// <summary>
    /// PerCall creates a fresh service object for every request; the class holds no fields, so
    /// nothing is shared between calls. With IncludeExceptionDetailInFaults on, exceptions from
    /// mapping or saving reach the client as faults that carry their details.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)] 
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]
    public class PropertyService : IPropertyContract
    {
        /// <summary>
        /// Method to add or update Property History
        /// </summary>
        /// <param name="history">History object</param>
        /// <param name="auditUserId">User performing adding or updating</param>
        /// <param name="property">Can be NULL when adding services only</param>
        public int UpdateHistoryProperty(PropertyHistory history, int auditUserId, Property property = null)
        {
            // Mapping runs before any context exists, so the entity is detached until Add or Entry
            // attaches it below.
            var entity = Mapper.MapHistoryProperty(history);

            using (var unitOfWork = DbContextFactory.Create())
            {
                // Id 0 marks a new row. For example, a history with Id 0 is added, and SaveChanges
                // fills entity.Id with the generated key. The audit call comes after the save
                // because that key is only known then.
                if (history.Id == 0)
                {
                    unitOfWork.PropertyHistory.Add(entity);
                    unitOfWork.SaveChanges();

                    // An insert is audited without an original or a current snapshot; only the new
                    // Id identifies the row.
                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Added);
                }
                else
                {
                    // AsNoTracking keeps this copy out of the context. If it were tracked,
                    // attaching the mapped entity with the same key on the next line would clash
                    // with it. Clone keeps a separate snapshot of the stored values for the audit
                    // comparison.
                    var original = unitOfWork.PropertyHistory.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    // Setting the state to Modified attaches the detached entity and marks all of
                    // its properties as changed, so the save writes every column from the incoming
                    // object rather than only those that differ.
                    unitOfWork.Entry(entity).State = EntityState.Modified;
                    unitOfWork.SaveChanges();

                    // The update audit receives both the stored snapshot and the saved entity, so
                    // the two can be compared.
                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Updated, original, entity);
                }

                    // The property is handled only after the history row has been saved. The typed
                    // method opens its own context while this one is still open, and the Id it
                    // returns is discarded.
                    if (property != null)
                    {
                        // Type picks the branch, and "as" does the cast. If the runtime type does
                        // not match Type, the typed method receives null. A Type value not listed
                        // here matches no case, so nothing further is saved for it.
                        switch (property.Type)
                        {
                            case PropertyType.Car:
                                UpdateCarProperty(property as PropertyCar, auditUserId);
                                break;
                            case PropertyType.Key:
                                UpdateKeyProperty(property as PropertyKeys, auditUserId);
                                break;
                            case PropertyType.HopCard:
                                UpdateHopcardProperty(property as PropertyHopCard, auditUserId);
                                break;
                            case PropertyType.Desktop:
                                UpdateDesktopProperty(property as PropertyDesktop, auditUserId);
                                break;
                            case PropertyType.MoblieNumber:
                                UpdateMoblieNumberProperty(property as MoblieNumberProperty, auditUserId);
                                break;
                            case PropertyType.Mobile:
                                UpdateMoblieProperty(property as PropertyMobile, auditUserId);
                                break;
                            case PropertyType.Laptop:
                                UpdateLaptopProperty(property as PropertyLaptop, auditUserId);
                                break;
                        }
                    }


            }


            // Returns the history row's Id, never the Id of the property that may have been saved
            // above.
            return entity.Id;

        }

        /// <summary>
        /// Method to add or update Mobile Number
        /// </summary>
        /// <param name="Number">Number object</param>
        /// <param name="auditUserId">User performing adding or updating</param>
       
        public int UpdateMoblieNumberProperty(MoblieNumberProperty Number, int auditUserId)
        {
            // Mobile numbers are stored in the shared Property set, the same set used by the cars,
            // keys and other typed methods.
            var entity = Mapper.MapMoblieNumber(Number);

            using (var unitOfWork = DbContextFactory.Create())
            {
                // Same convention as the other writers: an Id of 0 inserts, any other value
                // updates the row with that key.
                if (Number.Id == 0)
                {
                    unitOfWork.Property.Add(entity);
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Added);
                }
                else
                {
                    // Because the Property set holds every property subtype, the untracked row is
                    // cast to the mobile number entity before cloning. If the stored row is
                    // another subtype, "as" yields null.
                    var original = ((unitOfWork.Property.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id)) as MobileNumberPropertyEntity).Clone();

                    // The cast names the derived entity type, so its state change covers the
                    // mobile number's own columns.
                    unitOfWork.Entry((MobileNumberPropertyEntity)entity).State = EntityState.Modified;
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Updated, original, entity);
                }
            }

            return entity.Id;

        }

        /// <summary>
        /// Method to add or update Property Service
        /// </summary>
        /// <param name="Service">Service object</param>
        /// <param name="auditUserId">User performing adding or updating</param>
        public int UpdatePropertyService(PropertyServices Service, int auditUserId)
        {
            // Services live in their own PropertyService set, not in Property, so there is no
            // subtype cast below.
            var entity = Mapper.MapPropertyServices(Service);

            using (var unitOfWork = DbContextFactory.Create())
            {
                if (Service.Id == 0)
                {
                    // After the save, entity.Id holds the new key used by the audit entry.
                    unitOfWork.PropertyService.Add(entity);
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Added);
                }
                else
                {
                    // The untracked snapshot lets the modified entity with the same key be
                    // attached on the next line.
                    var original = unitOfWork.PropertyService.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    unitOfWork.Entry(entity).State = EntityState.Modified;
                    unitOfWork.SaveChanges();

                    // The audit is filed under the same property object category as every other
                    // write in this service.
                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Updated, original, entity);
                }
            }

            return entity.Id;

        }

        /// <summary>
        /// Method to add or update Car Property
        /// </summary>
        /// <param name="car">Car object</param>
        /// <param name="auditUserId">User performing adding or updating</param>
        public int UpdateCarProperty(PropertyCar car, int auditUserId)
        {
            // The mapped car entity is added to the shared Property set, next to every other
            // property subtype.
            var entity = Mapper.MapCarProperty(car);

            using (var unitOfWork = DbContextFactory.Create())
            {
                if (car.Id == 0)
                {
                    unitOfWork.Property.Add(entity);
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Added);
                }
                else
                {
                    // The stored row is read untracked from the base set and cast to the car
                    // entity so its car-specific values are cloned for the audit.
                    var original = ((unitOfWork.Property.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id)) as PropertyCarEntity).Clone();

                    unitOfWork.Entry((PropertyCarEntity)entity).State = EntityState.Modified;
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Updated, original, entity);
                }
            }

            // Returns the generated key after an insert, or the incoming Id after an update.
            return entity.Id;

        }

        /// <summary>
        /// Method to add or update Key Property
        /// </summary>
        /// <param name="key">Key object</param>
        /// <param name="auditUserId">User performing adding or updating</param>
        public int UpdateKeyProperty(PropertyKeys key, int auditUserId)
        {
            // Keys follow the same insert-or-update path as cars, on the shared Property set.
            var entity = Mapper.MapKeyProperty(key);

            using (var unitOfWork = DbContextFactory.Create())
            {
                if (key.Id == 0)
                {
                    unitOfWork.Property.Add(entity);
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Added);
                }
                else
                {
                    // Casting the untracked row to the keys entity keeps the key-specific values
                    // in the snapshot passed to the audit.
                    var original = ((unitOfWork.Property.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id)) as PropertyKeysEntity).Clone();

                    unitOfWork.Entry((PropertyKeysEntity)entity).State = EntityState.Modified;
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Updated, original, entity);
                }
            }

            return entity.Id;

        }



        /// <summary>
        /// Method to add or update HopCard Property
        /// </summary>
        /// <param name="hopcard">HopCard object</param>
        /// <param name="auditUserId">User performing adding or updating</param>
        public int UpdateHopcardProperty(PropertyHopCard hopcard, int auditUserId)
        {
            // Hop cards are written through the shared Property set like the other subtypes.
            var entity = Mapper.MapHopCardProperty(hopcard);

            using (var unitOfWork = DbContextFactory.Create())
            {
                if (hopcard.Id == 0)
                {
                    unitOfWork.Property.Add(entity);
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Added);
                }
                else
                {
                    // The snapshot is taken before the state change. Reading afterwards would not
                    // reflect the stored values once the save has run.
                    var original = ((unitOfWork.Property.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id)) as PropertyHopCardEntity).Clone();

                    unitOfWork.Entry((PropertyHopCardEntity)entity).State = EntityState.Modified;
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Updated, original, entity);
                }
            }

            return entity.Id;

        }


        /// <summary>
        /// Method to add or update Desktop Property
        /// </summary>
        /// <param name="desktop">Desktop object</param>
        /// <param name="auditUserId">User performing adding or updating</param>
        public int UpdateDesktopProperty(PropertyDesktop desktop, int auditUserId)
        {
            // Desktops follow the same Id-0 insert and otherwise update rule.
            var entity = Mapper.MapDesktopProperty(desktop);

            using (var unitOfWork = DbContextFactory.Create())
            {
                if (desktop.Id == 0)
                {
                    unitOfWork.Property.Add(entity);
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Added);
                }
                else
                {
                    // The untracked read is cast to the desktop entity before cloning, so the
                    // audit sees desktop columns.
                    var original = ((unitOfWork.Property.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id)) as PropertyDesktopEntity).Clone();

                    unitOfWork.Entry((PropertyDesktopEntity)entity).State = EntityState.Modified;
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Updated, original, entity);
                }
            }

            return entity.Id;

        }

        /// <summary>
        /// Method to add or update Laptop Property
        /// </summary>
        /// <param name="laptop">Laptop object</param>
        /// <param name="auditUserId">User performing adding or updating</param>

        public int UpdateLaptopProperty(PropertyLaptop laptop, int auditUserId)
        {
            // Laptops are mapped and stored in the shared Property set like the other subtypes.
            var entity = Mapper.MapLaptopProperty(laptop);

            using (var unitOfWork = DbContextFactory.Create())
            {
                if (laptop.Id == 0)
                {
                    unitOfWork.Property.Add(entity);
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Added);
                }
                else
                {
                    // The snapshot is cast to the laptop entity so the audit compares
                    // laptop-specific values.
                    var original = ((unitOfWork.Property.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id)) as PropertyLaptopEntity).Clone();

                    unitOfWork.Entry((PropertyLaptopEntity)entity).State = EntityState.Modified;
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Updated, original, entity);
                }
            }

            return entity.Id;

        }

        /// <summary>
        /// Method to add or update Mobile Property
        /// </summary>
        /// <param name="moblie">Mobile object</param>
        /// <param name="auditUserId">User performing adding or updating</param>
        public int UpdateMoblieProperty(PropertyMobile moblie, int auditUserId)
        {
            // Mobiles use the same write pattern. The number attached to a mobile is written
            // separately through UpdateMoblieNumberProperty.
            var entity = Mapper.MapMobileProperty(moblie);

            using (var unitOfWork = DbContextFactory.Create())
            {
                if (moblie.Id == 0)
                {
                    unitOfWork.Property.Add(entity);
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Added);
                }
                else
                {
                    // The untracked read is cast to the mobile entity so its own columns are part
                    // of the audit snapshot.
                    var original = ((unitOfWork.Property.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id)) as PropertyMobileEntity).Clone();

                    unitOfWork.Entry((PropertyMobileEntity)entity).State = EntityState.Modified;
                    unitOfWork.SaveChanges();

                    AuditTrail.Audit(unitOfWork, auditUserId, null, null, entity.Id,
                        AuditObject.Property, AuditType.Updated, original, entity);
                }
            }

            return entity.Id;

        } 
       

        /// <summary>
        /// Method to get all properties related with a user
        /// </summary>
        /// <param name="userId">Id of the owning user</param>
        /// <returns>List<Property> properties</returns>
        public List<Property> GetAllPropertyByUserId(int userId)
        {

            using (var unitOfWork = DbContextFactory.Create())
            {
                // The Includes load the owner, the history, and each history entry's user and
                // service in the same query. The first ToList runs the SQL filtered on OwnerId, so
                // Mapper works on in-memory entities instead of being translated into SQL. The
                // second ToList forces mapping while the context is still open. A user who owns
                // nothing gets an empty list.
                var properties = unitOfWork.Property.Include(p => p.Owner).Include(p => p.History).Include(p => p.History.Select(n => n.User)).Include(p => p.History.Select(n => n.Service))
                         .Where(p => p.OwnerId == userId).ToList().Select(p =>
                {
                    return Mapper.MapProperty(p);
                }).ToList();

              
                 
                return properties;
            }
        }

        /// <summary>
        /// Method to get all properties
        /// </summary>
        /// <returns>List<Property> properties</returns>
        public List<Property> GetAllProperty()
        {

            using (var unitOfWork = DbContextFactory.Create())
            {
                // Same query and mapping as the per-user read, but with no owner filter, so every
                // stored property of every subtype is returned.
                var properties = unitOfWork.Property.Include(p => p.Owner).Include(p => p.History).Include(p => p.History.Select(n => n.User)).Include(p => p.History.Select(n => n.Service)).ToList().Select(p =>
                {
                    return Mapper.MapProperty(p);
                }).ToList();



                return properties;
            }
        }


        /// <summary>
        /// Method to get all propertyservices
        /// </summary>
        /// <returns>List<PropertyServices> properties</returns>
        public List<PropertyServices> GetAllPropertyServices()
        {

            using (var unitOfWork = DbContextFactory.Create())
            {
                // No related data is included here, so the mapper gets each service row on its
                // own.
                var propertyservices = unitOfWork.PropertyService.ToList().Select(p =>
                {
                    return Mapper.MapPropertyServices(p);
                }).ToList();



                return propertyservices;
            }
        }


        /// <summary>
        /// Method to get all cars
        /// </summary>
        /// <returns>List<PropertyCar> cars</returns>
        public List<PropertyCar> GetAllCars()
        {

            using (var unitOfWork = DbContextFactory.Create())
            {
                // OfType restricts the query to the car entity subtype, and the Type check also
                // requires the stored Type to be Car. A car entity row with another Type value is
                // left out.
                var cars = unitOfWork.Property.Include(p => p.Owner).Include(p => p.History).Include(p => p.History.Select(n => n.User)).Include(p => p.History.Select(n => n.Service)).OfType<PropertyCarEntity>().Where(p=>p.Type==PropertyType.Car).ToList().Select(p =>
                {
                    return Mapper.MapCarProperty(p);
                }).ToList();



                return cars;
            }
        }

        /// <summary>
        /// Method to get all keys
        /// </summary>
        /// <returns>List<PropertyKeys> keys</returns>
        public List<PropertyKeys> GetAllKeys()
        {

            using (var unitOfWork = DbContextFactory.Create())
            {
                // OfType narrows the query to the keys entity subtype, and only rows whose Type is
                // Key remain.
                var keys = unitOfWork.Property.Include(p => p.Owner).Include(p => p.History).Include(p => p.History.Select(n => n.User)).Include(p => p.History.Select(n => n.Service)).OfType<PropertyKeysEntity>().Where(p => p.Type == PropertyType.Key).ToList().Select(p =>
                {
                    return Mapper.MapKeyProperty(p);
                }).ToList();



                return keys;
            }
        }

        /// <summary>
        /// Method to get all hopcards
        /// </summary>
        /// <returns>List<PropertyHopcard> hopcards</returns>
        public List<PropertyHopCard> GetAllHopCards()
        {

            using (var unitOfWork = DbContextFactory.Create())
            {
                // Only hop card entity rows with Type HopCard are returned, with owner and history
                // loaded as in the other reads.
                var hopcards = unitOfWork.Property.Include(p => p.Owner).Include(p => p.History).Include(p => p.History.Select(n => n.User)).Include(p => p.History.Select(n => n.Service)).OfType<PropertyHopCardEntity>().Where(p => p.Type == PropertyType.HopCard).ToList().Select(p =>
                {
                    return Mapper.MapHopCardProperty(p);
                }).ToList();



                return hopcards;
            }
        }


        /// <summary>
        /// Method to get all desktops
        /// </summary>
        /// <returns>List<PropertyDesktop> desktops</returns>
        public List<PropertyDesktop> GetAllDesktops()
        {

            using (var unitOfWork = DbContextFactory.Create())
            {
                // Desktop rows are selected by both entity subtype and Type before being mapped in
                // memory.
                var desktops = unitOfWork.Property.Include(p => p.Owner).Include(p => p.History).Include(p => p.History.Select(n => n.User)).Include(p => p.History.Select(n => n.Service)).OfType<PropertyDesktopEntity>().Where(p => p.Type == PropertyType.Desktop).ToList().Select(p =>
                {
                    return Mapper.MapDesktopProperty(p);
                }).ToList();



                return desktops;
            }
        }


       
        /// <summary>
        /// Method to get all laptops
        /// </summary>
        /// <returns>List<PropertyLaptop> laptops</returns>
        public List<PropertyLaptop> GetAllLaptops()
        {

            using (var unitOfWork = DbContextFactory.Create())
            {
                // Laptop rows are selected by both subtype and Type. The mapping is finished
                // inside the using block so the context is still open while it runs.
                var laptops = unitOfWork.Property.Include(p => p.Owner).Include(p => p.History).Include(p => p.History.Select(n => n.User)).Include(p => p.History.Select(n => n.Service)).OfType<PropertyLaptopEntity>().Where(p => p.Type == PropertyType.Laptop).ToList().Select(p =>
                {
                    return Mapper.MapLaptopProperty(p);
                }).ToList();



                return laptops;
            }
        }

        /// <summary>
        /// Method to get all mobiles
        /// </summary>
        /// <returns>List<PropertyMobile> mobiles</returns>
        public List<PropertyMobile> GetAllMobiles()
        {

            using (var unitOfWork = DbContextFactory.Create())
            {
                // Besides the shared Includes, the query also asks for each mobile's MobileNumber
                // navigation, so the mapper can read the attached number.
                var mobiles = unitOfWork.Property.Include(p => p.Owner).Include(p => p.Owner).Include(p => p.History).Include(p => p.History.Select(n => n.User)).Include(p => p.History.Select(n => n.Service)).Include(p => ((p as PropertyMobileEntity).MobileNumber))
                .OfType<PropertyMobileEntity>().Where(p => p.Type == PropertyType.Mobile).ToList().Select(p =>
                {
                    return Mapper.MapMobileProperty(p);
                }).ToList();

                return mobiles;
            }
        }

        /// <summary>
        /// Method to get all Mobilenumbers
        /// </summary>
        /// <returns>List<MoblieNumberProperty> moblie numbers</returns>
        public List<MoblieNumberProperty> GetAllMobileNumbers()
        {

            using (var unitOfWork = DbContextFactory.Create())
            {
                // Mobile number rows are selected by subtype and by Type MoblieNumber, then mapped
                // one by one after the query has run.
                var mobilenumbers = unitOfWork.Property.Include(p => p.Owner).Include(p => p.History).Include(p => p.History.Select(n => n.User)).Include(p => p.History.Select(n => n.Service)).OfType<MobileNumberPropertyEntity>().Where(p => p.Type == PropertyType.MoblieNumber).ToList().Select(p =>
                {
                    return Mapper.MapMoblieNumber(p);
                }).ToList();



                return mobilenumbers;
            }
        }



    }
}
