/*
 * Maps teams to Teams, linking users many-to-many, nesting teams in a parent-child tree, and
 * requiring a team type. No key is set here, so EF conventions choose it.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class TeamMap : EntityTypeConfiguration<TeamEntity>
    {
        public TeamMap()
        {
            ToTable("Teams");

            // Join table TeamUsers holds the team's key in column UserId and the user's key in
            // column TableId.
            HasMany(p => p.Users).WithMany().Map(cs =>
            {
                cs.MapLeftKey("UserId");
                cs.MapRightKey("TableId");
                cs.ToTable("TeamUsers");
            });

            // Optional parent, so ParentTeamId is nullable and null marks a top-level team.
            HasMany(p => p.ChildTeams)
                .WithOptional(p => p.ParentTeam)
                .HasForeignKey(p => p.ParentTeamId);
            
            HasRequired(p => p.Type)
                .WithMany()
                .HasForeignKey(p => p.TeamTypeId);
        }
    }
}
