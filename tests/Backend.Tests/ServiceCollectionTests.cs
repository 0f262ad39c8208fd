/*
 * Builds the common host with build and scope validation on, so a missing or wrongly scoped
 * registration fails at Build, before the assertion.
 */
using Application.Constants.Shared;
using Application.Shared;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Backend.Tests;

public class ServiceCollectionTests
{
    [Fact]
    public void CommonServicesValidate()
    {
        // Building with ValidateOnBuild constructs the graph of every registered service.
        using var host = Host.CreateDefaultBuilder()
            .ConfigureCommonServices(RunningContext.Console)
            .UseDefaultServiceProvider(o => { o.ValidateOnBuild = true; o.ValidateScopes = true; })
            .Build();

        Assert.NotNull(host.Services.GetRequiredService<MediatR.IMediator>());
    }
}
