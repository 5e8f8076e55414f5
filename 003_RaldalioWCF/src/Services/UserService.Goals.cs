/*
 * Reads and writes a user's plan records (exits, next of kin, disabilities, goals and their steps,
 * SIL action plans and safety plans), with every method opening its own short-lived context from
 * DbContextFactory and converting between entities and contract items through Mapper. Goal,
 * goal-step and action-plan writes choose insert or update by whether the mapped entity's Id is 0,
 * save, then write an AuditTrail entry; updates pass a no-tracking clone of the stored row as the
 * old value. UpdateSILActionPlan saves the action plan before calling UpdateSafetyPlan, because
 * the safety plan is keyed by the action plan's Id. Goal percentages come from step statuses
 * through UpdatePercentages, which SetAllGoalPercentages runs goal by goal.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.MyPlan;
using Raldalio.Utilities;


namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        public List<Exit> GetExits(int id)
        {
            var exits = new List<Exit>();
            
            using (var db = DbContextFactory.Create())
            { 
                // ServiceCode is loaded in the same query as the exits instead of being fetched
                // separately for each exit.
                var data = db.Exits
                    .Include(p => p.ServiceCode)
                    .Where(p => p.UserId == id);


                // When no exits match, the mapping yields an empty list, so callers get an empty
                // list rather than null.
                if (data != null)
                {
                    // ToList runs the SQL query first, so Mapper.MapExit runs in memory; LINQ to
                    // Entities could not translate the mapper call.
                    exits = data
                        .ToList().Select(
                        p =>
                        {
                            return Mapper.MapExit(p);

                        }).ToList();
                }



            }

            return exits;
        }

        public List<NextOfKin> GetNextOfKin(int id)
        {
            var nextOfKin = new List<NextOfKin>();

            using (var db = DbContextFactory.Create())
            {
                var data = db.NextOfKin
                    .Where(p => p.UserId == id);


                if (data != null)
                {
                    nextOfKin = data
                        .ToList().Select(
                        p =>
                        {
                            return Mapper.MapNextOfKin(p);

                        }).ToList();
                }



            }

            return nextOfKin;
        }




        /// <summary>
        /// Draws random numbers until one is not already used as a Users.UserId, and returns it as
        /// text; the loop has no limit and ends only when a free value turns up.
        /// </summary>
        public string GenerateContractorId()
        {
            var rId = 0;
            string newId = null;

            using (var db = DbContextFactory.Create())
            {
                var rd = new Random();

                while (newId == null)
                {
                    // Random.Next excludes its upper bound, so candidates run from 10000000 to
                    // 99999998 and always have eight digits.
                    rId = rd.Next(10000000, 99999999);
                    var randomId = rId.ToString();

                    // The number is compared in its string form because UserId holds text; a count
                    // of zero means no user has it yet.
                    var checkExists = db.Users.Where(p => p.UserId == randomId)
                        .ToList().Count;

                    if (checkExists == 0)
                    {
                        newId = rId.ToString();

                    }
                }
            }

            return newId;
        }

        /// <summary>
        /// Links the disability to the user and, when primaryDisability is true, also makes it the
        /// user's primary disability. It creates the PrimaryDisabilities row if the user has none,
        /// or overwrites the existing one. Both userId and disabilityId must match stored rows,
        /// because the results are used without null checks.
        /// </summary>
        public void UpdateDisability(int userId, int disabilityId, bool primaryDisability)
        {
            using (var db = DbContextFactory.Create())
            {
                var user = db.Users.SingleOrDefault(p => p.Id == userId);
                var disability = db.Disabilities.SingleOrDefault(p => p.Id == disabilityId);

                user.Disabilities.Add(disability);

                if (primaryDisability)
                {
                    // SingleOrDefault throws if the user already has more than one primary row, so
                    // the code expects at most one per user.
                    var primaryDisabilityTemp = db.PrimaryDisabilities.SingleOrDefault(p => p.UserId == userId);

                    if (primaryDisabilityTemp == null)
                    {
                        primaryDisabilityTemp = new PrimaryDisabilityEntity();
                        primaryDisabilityTemp.PrimaryDisabilityId = disability.Id;
                        primaryDisabilityTemp.UserId = user.Id;

                        db.PrimaryDisabilities.Add(primaryDisabilityTemp);
                    }
                    else
                    {
                        primaryDisabilityTemp.PrimaryDisabilityId = disability.Id;
                        primaryDisabilityTemp.UserId = user.Id;
                    }
                }
                // One SaveChanges commits the new link and the primary record together.
                db.SaveChanges();
            }
        }

        public Raldalio.Entity.Items.PrimaryDisability GetPrimaryDisability(int userId)
        {
            Raldalio.Entity.Items.PrimaryDisability disabilityReturned = null;
            using (var db = DbContextFactory.Create())
            {
                // Gives null when the user has no primary disability record, and the method then
                // returns the null from disabilityReturned.
                var primaryDisability = db.PrimaryDisabilities.SingleOrDefault(p => p.UserId == userId);
                if (primaryDisability != null)
                {
                    return Mapper.MapPrimaryDisability(primaryDisability);
                }
            }
            return disabilityReturned;
        }


        public void DeleteDisability(int userId, int disabilityId)
        {
            using (var db = DbContextFactory.Create())
            {
                // Disabilities is loaded so that Remove works on the user's stored links instead
                // of an unloaded collection.
                var user = db.Users.Include(p => p.Disabilities).SingleOrDefault(p => p.Id == userId);
                var disability = db.Disabilities.SingleOrDefault(p => p.Id == disabilityId);

                user.Disabilities.Remove(disability);

                db.SaveChanges();
            }
        }

        public List<Goal> GetGoalsByUser(int userId)
        {
            var goals = new List<Goal>();

            using (var db = DbContextFactory.Create())
            {
                var data = db.Goals
                    .Include(p => p.Steps)
                    .Where(p => p.UserId == userId);


                if (data != null)
                {
                    goals = data
                        .ToList().Select(
                        p =>
                        {
                            // Steps were included above, so they are already in memory when each
                            // goal is mapped.
                            return Mapper.MapGoal(p, null, true);

                        }).ToList();
                }



            }

            return goals;
        }

        public Goal GetGoalById(int goalId)
        {
            var goal = new Goal(); 

            using (var db = DbContextFactory.Create())  
            {
                // SingleOrDefault yields null when no goal has this id, and that null goes
                // straight to Mapper.MapGoal; the new Goal() created above is always replaced by
                // the mapper's result.
                goal = Mapper.MapGoal(db.Goals  
                    .Include(p => p.Steps)
                    .SingleOrDefault(p => p.Id == goalId), null, true);
            }

            return goal;
        }





        /// <summary>
        /// By default, keeps only goals whose user has no termination date (null or
        /// DateTime.MinValue) or one that is today or later; includeTerminated returns every goal.
        /// </summary>
        public List<Goal> GetGoals(bool includeTerminated = false)
        {
            var goals = new List<Goal>();

            using (var db = DbContextFactory.Create())
            {
                // The user and the user's Parent load in the same query as the steps, so the
                // termination filter below and the mapping need no extra round trips.
                var data = db.Goals.Include(p=>p.User).Include(p=>p.User.Parent)
                    .Include(p => p.Steps);

                if (data != null)
                {
                    if (!includeTerminated)
                    {
                        // Reassigning narrows the query before it runs, so the filter is applied
                        // in SQL. For example, a user terminated yesterday is dropped, while one
                        // whose termination date is today is kept because DateTime.Today <= that
                        // date.
                        data = data.Where(u => (DateTime.Today <= u.User.TerminationDate) || u.User.TerminationDate == null || u.User.TerminationDate == DateTime.MinValue);
                    }


                    goals = data
                        .ToList().Select(
                        p =>
                        {
                            return Mapper.MapGoal(p, null, true);

                        }).ToList();
                }



            }

            return goals;
        }

        public int UpdateGoal(Goal goal, int auditUserId)
        {
           var goalEntity = Mapper.MapGoal(goal);

            using (var db = DbContextFactory.Create())
            {
                if (goalEntity.Id == 0)
                {
                    db.Goals.Add(goalEntity);
                    // Saving before the audit call gives the new goal its database-generated Id,
                    // which the audit entry records.
                    db.SaveChanges();

                    AuditTrail.Audit(db, auditUserId, null, goalEntity.UserId, goalEntity.Id, AuditObject.Goal, AuditType.Insert);

                }
                else
                {
                    // The stored row is read with AsNoTracking so that the context does not track
                    // it; otherwise, marking goalEntity with the same key as Modified would
                    // conflict. Clone keeps a separate copy as the audit's old value.
                    var old = db.Goals.AsNoTracking().SingleOrDefault(p => p.Id == goal.Id).Clone();

                    // Setting the state to Modified attaches the detached mapped entity and makes
                    // SaveChanges update all of its columns from the incoming values.
                    db.Entry(goalEntity).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();


                    AuditTrail.Audit(db, auditUserId, null, goalEntity.UserId, goalEntity.Id, AuditObject.Goal, AuditType.Update, old, goalEntity);


                }


            }

            return goalEntity.Id;
        }


        /// <summary>
        /// Sets the goal's percentage to the share of its steps that are completed (0 when it has
        /// no steps).
        /// </summary>
        private void UpdatePercentages(int goalId)
        {
            using (var db = DbContextFactory.Create())
            {
                var goal = db.Goals.Include(p => p.Steps).Single(p => p.Id == goalId);
                // Multiplying by 100.0 forces floating-point division; integer division would give
                // 0 for 1 of 3. For example, 3 completed steps out of 4 gives 75, and 1 out of 3
                // gives 33.333… before MathUtilities.Round2. Single throws when the goal id does
                // not exist.
                goal.Percentage = goal.Steps.Count == 0 ? 0 : MathUtilities.Round2(100.0 * goal.Steps.Count(p => p.Status == GoalStepStatus.Completed) / goal.Steps.Count);
                db.SaveChanges();
            }
        }

        /// <summary>
        /// The parameter named goal is a step. Its parent goal is read only to supply the user id
        /// for the audit entry, and this method does not change the goal's percentage.
        /// </summary>
        public int UpdateGoalSteps(GoalStep goal, int auditUserId)
        {
            var goalEntity = Mapper.MapGoalStep(goal);

            using (var db = DbContextFactory.Create())
            {
                if (goalEntity.Id == 0)
                {
                    var relatedGoal = db.Goals.AsNoTracking().SingleOrDefault(p=>p.Id == goal.GoalId);

                    db.GoalSteps.Add(goalEntity);
                    db.SaveChanges();

                    // On insert, the null-conditional passes a null user id to the audit when no
                    // goal matches GoalId.
                    AuditTrail.Audit(db, auditUserId, null, relatedGoal?.UserId, goalEntity.Id, AuditObject.GoalStep, AuditType.Insert);

                }
                else
                {
                    var old = db.GoalSteps.AsNoTracking().SingleOrDefault(p=>p.Id == goal.Id)?.Clone();
                    var relatedGoal = db.Goals.AsNoTracking().SingleOrDefault(p => p.Id == goal.GoalId);

                    db.Entry(goalEntity).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();

                    // On update, the audit uses the parent goal's UserId because a step carries no
                    // user of its own.
                    AuditTrail.Audit(db, auditUserId, null, relatedGoal.UserId, goalEntity.Id, AuditObject.GoalStep, AuditType.Update, old, goalEntity);
                }


            }

            return goalEntity.Id;
        }

        public int UpdateSILActionPlan(SILActionPlan actionPlan, int auditUserId)
        {
            var entity = Mapper.MapActionPlan(actionPlan);
            var addSafetyPlan = false;


            using (var db = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    // A newly inserted action plan cannot have a safety plan yet, so any supplied
                    // safety plan must be added.
                    addSafetyPlan = true;

                    db.ActionPlans.Add(entity);
                    db.SaveChanges();

                    AuditTrail.Audit(db, auditUserId, null, actionPlan.UserId, entity.Id, AuditObject.ActionPlan, AuditType.Insert);
                }
                else
                {
                    // An existing plan gets an added safety plan only when none is stored for its
                    // Id; otherwise the stored one is updated.
                    addSafetyPlan = !db.SafetyPlans.Any(p => p.ActionPlanId == entity.Id);

                    var old = db.ActionPlans.AsNoTracking().OfType<SILActionPlanEntity>().SingleOrDefault(p => p.Id == entity.Id).Clone();

                    db.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();

                    // The audit takes the user id from the stored copy, not from the incoming
                    // plan.
                    AuditTrail.Audit(db, auditUserId, null, old.UserId, entity.Id, AuditObject.ActionPlan, AuditType.Update, old, entity);
                }
            }

            // The safety plan is saved only when one is supplied, in a separate context after the
            // action plan has been committed. Copying entity.Id back passes the generated Id of a
            // new plan to UpdateSafetyPlan.
            if(actionPlan.SafetyPlan != null)
            {
                actionPlan.Id = entity.Id;
                UpdateSafetyPlan(actionPlan, auditUserId, addSafetyPlan);
            }

            return entity.Id;
        }
        
        /// <summary>
        /// A safety plan is keyed by its action plan. addSafetyPlan chooses insert or update, and
        /// both audit entries use the action plan's Id as the object id.
        /// </summary>
        public void UpdateSafetyPlan(ActionPlan actionPlan, int auditUserId, bool addSafetyPlan)
        {
            var entity = Mapper.MapSafetyPlan(actionPlan.SafetyPlan);

            using (var db = DbContextFactory.Create())
            {
                if (addSafetyPlan)
                {
                    // Only the insert path sets ActionPlanId; the update path depends on the
                    // mapped entity already carrying its key and ActionPlanId.
                    entity.ActionPlanId = actionPlan.Id;

                    db.SafetyPlans.Add(entity);
                    db.SaveChanges();

                    AuditTrail.Audit(db, auditUserId, null, actionPlan.UserId, actionPlan.Id, AuditObject.SafetyPlan, AuditType.Insert);
                }
                else
                {
                    var old = db.SafetyPlans.AsNoTracking().SingleOrDefault(p => p.ActionPlanId == entity.ActionPlanId)?.Clone();

                    db.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();

                    AuditTrail.Audit(db, auditUserId, null, actionPlan.UserId, actionPlan.Id, AuditObject.SafetyPlan, AuditType.Update, old, entity);
                }
            }
        }

        public List<ActionPlan> GetActionPlans(int userId)
        {
            List<ActionPlan> actionPlans = null;

            using (var db = DbContextFactory.Create())
            {
                // Includes action plans of every type, unlike GetSILActionPlans, which keeps only
                // SILActionPlanEntity rows.
                var data = db.ActionPlans
                    .Where(p => p.UserId == userId);


                if (data != null)
                {
                    actionPlans = data
                        .ToList().Select(
                        p =>
                        {
                            return Mapper.MapActionPlan(p);

                        }).ToList();
                }



            }

            return actionPlans;
        }

        public List<SILActionPlan> GetSILActionPlans(int userId)
        {
            using (var db = DbContextFactory.Create())
            {
                // OfType narrows the query to the SIL subtype, and User and SafetyPlan are loaded
                // with it. The context is disposed only after ToList and the mapping have
                // finished.
                return db.ActionPlans.Include(p=>p.User).Include(p=>p.SafetyPlan)
                    .OfType<SILActionPlanEntity>()
                    .Where(p => p.UserId == userId)
                    .ToList()
                    .Select(p => Mapper.MapActionPlan(p)).ToList();
            }
        }


        public bool TestFunction()
        {
            bool a = false;

            using (var db = DbContextFactory.Create())
            {
                // True when the service reaches its database.
                a = db.Database.Exists();
            }


            return a;
        }


        public Raldalio.Entity.Items.SafetyPlan GetSafetyPlan(int actionPlanId)
        {
            SafetyPlan safetyPlan = null;

            using (var db = DbContextFactory.Create())
            {
                // AsNoTracking suits this read-only lookup. The result is null when the action
                // plan has no safety plan.
                var data = db.SafetyPlans.AsNoTracking()
                    .SingleOrDefault(p => p.ActionPlanId == actionPlanId);

                if (data != null)
                {
                    safetyPlan = Mapper.MapSafetyPlan(data);
                }
            }

            return safetyPlan;
        }

        public void SetAllGoalPercentages()
        {
            using (var db = DbContextFactory.Create())
            {
                // Every goal is loaded into memory first, but only its Id is used. Each
                // UpdatePercentages call opens its own context and saves on its own, so a failure
                // partway leaves the earlier goals updated.
                foreach (var goal in db.Goals.ToList())
                {
                    UpdatePercentages(goal.Id);
                }
            }
        }
    }
}
