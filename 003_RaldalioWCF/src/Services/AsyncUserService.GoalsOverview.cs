using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Raldalio.Data;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.MyPlan;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        /// <summary>
        /// The goals still open (neither Completed nor Closed), each with its steps, its client's
        /// names and termination date and the client's coordinator's names: the overview
        /// ListGoalsAsync (AsyncUserService.UserGoalLists.cs) reads, which stays out of the build with
        /// that file.
        /// </summary>
        private List<Goal> GetGoalsOverview()
        {
            using (var db = DbContextFactory.Create())
            {
                return db.Goals.AsNoTracking().Include(g => g.User.Parent).Include(g => g.Steps)
                    .Where(g => g.Status != GoalStatus.Completed && g.Status != GoalStatus.Closed).ToList()
                    .Select(g => new Goal
                    {
                        Id = g.Id, UserId = g.UserId, Value = g.Value, Outcome = g.Outcome, CompleteByDate = g.CompleteByDate,
                        DateStarted = g.DateStarted, DateCreated = g.DateCreated, Status = g.Status,
                        User = new User
                        {
                            FirstName = g.User.FirstName, LastName = g.User.LastName, TerminationDate = g.User.TerminationDate,
                            Coordinator = new User { FirstName = g.User.Parent?.FirstName, LastName = g.User.Parent?.LastName }
                        },
                        Steps = g.Steps.Select(s => new GoalStep { Id = s.Id, Step = s.Step, StepOrder = s.StepOrder, Status = s.Status }).ToList()
                    }).ToList();
            }
        }
    }
}
