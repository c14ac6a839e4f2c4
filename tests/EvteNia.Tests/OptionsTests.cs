/*
 * Builds fresh SpringOptions and OpenApiSettings for each scenario and drives them through
 * SpringFluentOptions, the same way Setup does. It then reads the resulting state back through
 * their getters. Each test pins one rule: mutual exclusion, replacement on a later call, defaults,
 * fallback status codes, or the effect of call order.
 */
using App.Bindings;
using App.Options;
using App.Setup;
using Converters;
using EvteNia.Java.OpenApi.Spring.Options.Fluent;

namespace EvteNia.Tests;

/// <summary>
/// The rules the option builders hold, driven through SpringFluentOptions as Setup drives it.
/// </summary>
public class OptionsTests
{
    /// <summary>
    /// Every call starts from new option objects, so the reassigned tuples in one test never share
    /// state.
    /// </summary>
    private static (SpringOptions Spring, OpenApiSettings OpenApi) Apply(Action<IOpenApiJavaSpringFluentOptions> configure)
    {
        var spring = new SpringOptions();
        var openApi = new OpenApiSettings();
        configure(new SpringFluentOptions(spring, openApi));
        return (spring, openApi);
    }

    [Fact]
    public void RestClientAndWebClientExcludeEachOtherAndTheLastCallWins()
    {
        // Whichever client is chosen last is on and the other one is off.
        var (spring, _) = Apply(o => o.WithSpringOptions(s => s.WithRestClient().WithWebClient()));
        Assert.True(spring.GetWebClient());
        Assert.False(spring.GetRestClient());

        (spring, _) = Apply(o => o.WithSpringOptions(s => s.WithWebClient().WithRestClient()));
        Assert.True(spring.GetRestClient());
        Assert.False(spring.GetWebClient());
    }

    [Fact]
    public void ASingleTimeoutReplacesASplitOne()
    {
        // The single-value WithTimeout clears the separate connect, read and write values set
        // before it.
        var (spring, _) = Apply(o => o.WithSpringOptions(s => s.WithTimeout(5, 10, 15).WithTimeout(20)));
        var timeout = spring.GetTimeouts()!;
        Assert.Equal(20, timeout.Seconds);
        Assert.Null(timeout.Connect);
        Assert.Null(timeout.Read);
        Assert.Null(timeout.Write);
        Assert.True(timeout.IsEnabled());
    }

    [Fact]
    public void RetriesKeepTheirDefaultsAndFallBackTo429And503WithoutCodes()
    {
        // Called with no arguments, WithRetries gives 3 attempts, a 0.5 s base delay, a 60 s
        // maximum and the four gateway or overload codes.
        var (spring, _) = Apply(o => o.WithSpringOptions(s => s.WithRetries()));
        var retry = spring.GetRetryPolicy()!;
        Assert.Equal(3, retry.MaxAttempts);
        Assert.Equal(0.5, retry.BaseDelaySeconds);
        Assert.Equal(60, retry.MaxDelaySeconds);
        Assert.Equal(new[] { 429, 502, 503, 504 }, retry.RetryStatusCodes);
        Assert.True(retry.IsEnabled());

        (spring, _) = Apply(o => o.WithSpringOptions(s => s.WithRetries(5, 1, 30)));
        Assert.Equal(new[] { 429, 503 }, spring.GetRetryPolicy()!.RetryStatusCodes);

        (spring, _) = Apply(o => o.WithSpringOptions(s => s.WithRetries(5, 1, 30, 500)));
        Assert.Equal(new[] { 500 }, spring.GetRetryPolicy()!.RetryStatusCodes);

        (spring, _) = Apply(o => o.WithSpringOptions(s => s.WithRetries(1)));
        Assert.False(spring.GetRetryPolicy()!.IsEnabled());
    }

    [Fact]
    public void ErrorHandlingMapsEachStatusToItsLatestAction()
    {
        // Status handlers are keyed by status code. 404 is first set to ReturnNull and then
        // overwritten by ThrowFor.
        var (spring, _) = Apply(o => o.WithSpringOptions(s => s.WithErrorHandling(e => e.ReturnNullFor(404).ThrowFor(401, 404).ReturnErrorFor(500))));
        var handlers = spring.GetResponseHandlers()!.GetStatusHandlers();
        Assert.Equal(StatusAction.Throw, handlers[404]);
        Assert.Equal(StatusAction.Throw, handlers[401]);
        Assert.Equal(StatusAction.ReturnError, handlers[500]);

        (spring, _) = Apply(o => o.WithSpringOptions(s => s.WithErrorHandling()));
        Assert.Equal(ErrorHandlingMode.Standard, spring.GetResponseHandlers()!.Mode);
        Assert.Equal(new KeyValuePair<int, StatusAction>(404, StatusAction.Ignore), Assert.Single(spring.GetResponseHandlers()!.GetStatusHandlers()));
    }

    [Fact]
    public void ACustomHeaderAddedTwiceKeepsTheLatestVariable()
    {
        // Headers are keyed by name, so the second X-Tenant replaces TENANT_A and the count stays
        // at 2.
        var (spring, _) = Apply(o => o.WithSpringOptions(s => s
            .WithCustomHeader("X-Tenant", "TENANT_A")
            .WithCustomHeader("X-Trace", "TRACE")
            .WithCustomHeader("X-Tenant", "TENANT_B")));
        Assert.Equal(2, spring.ExtraHeaders!.Count);
        Assert.Equal("TENANT_B", spring.ExtraHeaders["X-Tenant"]);
    }

    [Fact]
    public void ASecondOpenApiOptionsCallBuildsOnTheFirst()
    {
        Func<EvteNia.OpenApi.Models.IOperationContext, bool> operations = _ => true;
        Func<EvteNia.OpenApi.Models.IHeaderFilterContext, bool> headers = _ => false;
        // The second WithOpenApiOptions call works on the same OpenApiSettings, so the filters
        // from the first call survive by reference.
        var (_, openApi) = Apply(o => o
            .WithOpenApiOptions(a => a.WithOperationFilter(operations).WithHeaderFilter(headers))
            .WithOpenApiOptions(a => a.WithStrictValidation()));
        Assert.True(openApi.GetEnabled());
        Assert.Same(operations, openApi.OperationFilter);
        Assert.Same(headers, openApi.HeaderFilter);
    }

    [Fact]
    public void LombokAfterRecordsTurnsRecordsOffAndTheOrderMatters()
    {
        // WithLombok switches records off. Calling WithRecordsForModels after it switches records
        // back on.
        var (spring, _) = Apply(o => o.WithJavaOptions(j => j.WithRecordsForModels().WithLombok()));
        Assert.False(spring.GetEnableRecords());
        Assert.True(spring.GetEnableLombok());

        (spring, _) = Apply(o => o.WithJavaOptions(j => j.WithLombok().WithRecordsForModels()));
        Assert.True(spring.GetEnableRecords());
    }
}
