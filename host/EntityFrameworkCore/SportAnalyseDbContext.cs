/*
 * EF Core context of the service: one DbSet per domain table, plus the Site module's client, login
 * provider and relationship tables and IdentityUser as Users. Its options come in through the
 * constructor and go to AbpDbContext, which in this program reads its request services from them.
 * OnModelCreating maps the three odds lists of Matches to JSON text columns before calling the
 * base, so those mappings exist when the base walks the model.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Newtonsoft.Json;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.User;
using QuaviNia.XTime.SportAnalyse.Order;
using QuaviNia.XTime.SportAnalyse.Sport;
using QuaviNia.XTime.SportAnalyse.VipCard;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Identity;

namespace QuaviNia.XTime.SportAnalyse.EntityFrameworkCore;

/// <summary>
/// The service's database: every entity of the domain, the Site module's tables and the users.
/// </summary>
public class SportAnalyseDbContext : AbpDbContext<SportAnalyseDbContext>
{
    public DbSet<CollectMatches> CollectMatches { get; set; }

    public DbSet<Companies> Companies { get; set; }

    public DbSet<MatchDatas> MatchDatas { get; set; }

    public DbSet<MatchEvents> MatchEvents { get; set; }

    public DbSet<MatchSummaryDataMulty> MatchSummaryDataMulty { get; set; }

    public DbSet<MatchSummaryDatas> MatchSummaryDatas { get; set; }

    public DbSet<Matches> Matches { get; set; }

    public DbSet<Regions> Regions { get; set; }

    public DbSet<SectionConfigMulty> SectionConfigMulty { get; set; }

    public DbSet<SectionConfigs> SectionConfigs { get; set; }

    public DbSet<SectionProbabilityStatistics> SectionProbabilityStatistics { get; set; }

    public DbSet<SectionSeasonRounds> SectionSeasonRounds { get; set; }

    public DbSet<SectionSeasonTeams> SectionSeasonTeams { get; set; }

    public DbSet<SectionSeasons> SectionSeasons { get; set; }

    public DbSet<Sections> Sections { get; set; }

    public DbSet<SourceSiteCompanies> SourceSiteCompanies { get; set; }

    public DbSet<SourceSites> SourceSites { get; set; }

    public DbSet<Sports> Sports { get; set; }

    public DbSet<TeamHomes> TeamHomes { get; set; }

    public DbSet<TeamInfos> TeamInfos { get; set; }

    public DbSet<Teams> Teams { get; set; }

    public DbSet<OrderPayments> OrderPayments { get; set; }

    public DbSet<Orders> Orders { get; set; }

    public DbSet<MysteryCodes> MysteryCodes { get; set; }

    public DbSet<UserVipCards> UserVipCards { get; set; }

    public DbSet<UserVipMatches> UserVipMatches { get; set; }

    public DbSet<VipCardGroups> VipCardGroups { get; set; }

    public DbSet<VipCards> VipCards { get; set; }

    public DbSet<Payments> Payments { get; set; }

    public DbSet<ApplicationClients> ApplicationClients { get; set; }

    public DbSet<UserLoginProviders> UserLoginProviders { get; set; }

    public DbSet<UserRelationships> UserRelationships { get; set; }

    public DbSet<IdentityUser> Users { get; set; }

    public SportAnalyseDbContext(DbContextOptions<SportAnalyseDbContext> options)
        : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The odds lists of a match are kept as JSON text.
        var oddsComparer = new ValueComparer<List<MatchOddsDetail>>(
            (a, b) => JsonConvert.SerializeObject(a) == JsonConvert.SerializeObject(b),
            v => JsonConvert.SerializeObject(v).GetHashCode(),
            v => JsonConvert.DeserializeObject<List<MatchOddsDetail>>(JsonConvert.SerializeObject(v)));
        // The comparer lets change tracking see edits made inside a list. Equality compares the
        // serialized JSON, the hash is that JSON's hash code, and the snapshot is a deep copy made
        // by a JSON round trip, so adding an item to OddsDetails marks the column modified.
        // Without it, EF would compare list references and miss in-place edits.
        modelBuilder.Entity<Matches>(b =>
        {
            // One comparer serves all three properties because they share the
            // List<MatchOddsDetail> type. Every change check and save serializes each list, so the
            // cost for tracked matches grows with list length.
            b.Property(x => x.OddsDetails).HasConversion(v => JsonConvert.SerializeObject(v), v => JsonConvert.DeserializeObject<List<MatchOddsDetail>>(v), oddsComparer);
            b.Property(x => x.AsianOddsDetails).HasConversion(v => JsonConvert.SerializeObject(v), v => JsonConvert.DeserializeObject<List<MatchOddsDetail>>(v), oddsComparer);
            b.Property(x => x.BigSmallOddsDetails).HasConversion(v => JsonConvert.SerializeObject(v), v => JsonConvert.DeserializeObject<List<MatchOddsDetail>>(v), oddsComparer);
        });

        // Must stay last: in this program's AbpDbContext the base goes over every entity type then
        // in the model to add query filters and the ExtraProperties mapping, so anything
        // configured after this call would miss them.
        base.OnModelCreating(modelBuilder);
    }
}
