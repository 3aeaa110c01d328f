/*
 * Entity Framework context over the four tables, configured by the connection string named
 * TestsystemEntities.
 */
namespace TestSystem.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public class TestsystemEntities : DbContext
    {
        public TestsystemEntities()
            : base("name=TestsystemEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here stops Entity Framework from building the model by code-first
            // conventions, so the model must come from the connection's model metadata.
            throw new UnintentionalCodeFirstException();
        }

        public DbSet<Question> Questions { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<Quiz> Quizs { get; set; }
        public DbSet<Result> Results { get; set; }
    }
}
