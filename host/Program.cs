using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using QuaviNia.XTime.SportAnalyse;

var builder = WebApplication.CreateBuilder(args);
await builder.AddApplicationAsync<SportAnalyseHttpApiHostModule>();
var app = builder.Build();
await app.InitializeApplicationAsync();
await app.RunAsync();

/// <summary>
/// The entry point, visible to the tests' web application factory.
/// </summary>
public partial class Program
{
}
