using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace BRIRITOR.Eclipse.SmartHub.Data.Entities
{
    /// <summary>
    /// Applies the migrations, so the schema exists before a program first uses the database.
    /// </summary>
    public static class DatabaseInitializer
    {
        public static void ApplyMigrations(this IServiceProvider services)
        {
            // AddDbContext registers the context as scoped, so it is resolved inside a scope that
            // disposes it once migrating is done.
            using var scope = services.CreateScope();
            scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Database.Migrate();
        }
    }
}
