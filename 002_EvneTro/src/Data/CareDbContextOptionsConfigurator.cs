using Microsoft.EntityFrameworkCore;

namespace EvneTro.Data;

public class CareDbContextOptionsConfigurator : IDbContextOptionsConfigurator<CareDbContext>
{
    public void Configure(DbContextOptionsBuilder optionsBuilder)
    {
        // The bundle brings SQLite3 Multiple Ciphers, the engine that also opens the local
        // storage's password-protected file.
        SQLitePCL.Batteries_V2.Init();
        optionsBuilder.UseSqlite($"Data Source={Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "care.db")}");
    }
}
