/*
 * Tests of the library rules behind the jobs, run against the shared fixture's Server services and
 * real database: repository upserts and cascading deletes, the design-time context factory, the
 * encryption helpers, URL and string formatting, and the protected-key file. Each test resolves
 * what it needs from the Server host, and the repository test keys its rows by a fresh GUID URL so
 * rows left by other tests sharing the fixture cannot match. The protected-key test nulls a
 * private static field by reflection to act out a second start, so it depends on that field's
 * name.
 */
using System.Reflection;
using BRIRITOR.Eclipse.Shared.Extensions;
using BRIRITOR.Eclipse.SmartHub.Common.Helpers;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.SmartHub.Data.Repositories;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace SmartHub.Tests;

/// <summary>
/// The rules the jobs rest on in the libraries: repositories on the real database, encryption, URLs, protected keys.
/// </summary>
[Collection(SmartHubCollection.Name)]
public class LibraryTests(SmartHubFixture fixture)
{
    [Fact]
    public async Task Repositories_add_or_update_by_id_or_url_and_delete_with_the_token()
    {
        // The repositories come from a scope of their own, so whatever they resolve is disposed
        // with it at the end of the test.
        using var scope = fixture.Server.Services.CreateScope();
        var connections = scope.ServiceProvider.GetRequiredService<IServerConnectionRepository>();
        var tokens = scope.ServiceProvider.GetRequiredService<IAuthTokenRepository>();
        // The GUID makes this URL unique to the run; the second save below is expected to find the
        // first row by this URL alone.
        var url = $"http://repository-{Guid.NewGuid():N}.example/";

        // Two saves with the same URL and no Id: the second must update the first row (same Id,
        // new name) rather than insert another.
        var added = await connections.AddOrUpdateAsync(new ServerConnection { ServerName = "First", ServerUrl = url, Status = "NotStarted" });
        var updated = await connections.AddOrUpdateAsync(new ServerConnection { ServerName = "Renamed", ServerUrl = url, Status = "Online" });
        Assert.Equal(added.Id, updated.Id);
        Assert.Equal("Renamed", (await connections.GetByIdAsync(added.Id)).ServerName);

        // Tokens are keyed by ServerConnectionId: the second AddOrUpdate must replace refresh
        // token, type and expiry ("r1", Bearer, none becomes "r2", MAC, 2030) instead of adding a
        // second token.
        await tokens.AddOrUpdate(new AuthToken { ServerConnectionId = added.Id, RefreshToken = "r1", TokenType = "Bearer" });
        var expiry = new DateTime(2030, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        await tokens.AddOrUpdate(new AuthToken { ServerConnectionId = added.Id, RefreshToken = "r2", TokenType = "MAC", ExpiredAt = expiry });
        // GetByConnIdAsync returns a result wrapper: Value holds the token, and IsError marks a
        // missing one, as checked after the delete.
        var token = (await tokens.GetByConnIdAsync(added.Id)).Value;
        Assert.Equal(("r2", "MAC", expiry), (token.RefreshToken, token.TokenType, token.ExpiredAt));

        // Deleting the connection must also remove its token: IsTokenExist turns false and the
        // lookup reports an error rather than a value.
        await connections.DeleteAsync(added.Id);
        Assert.False(await connections.IsServerExist(added.Id));
        Assert.False(await tokens.IsTokenExist(added.Id));
        Assert.True((await tokens.GetByConnIdAsync(added.Id)).IsError);
    }

    [Fact]
    public void The_design_time_tools_create_the_factory_and_a_context_of_the_database()
    {
        // as the EF Core tools do: the factory by its parameterless constructor
        var factory = (IDesignTimeDbContextFactory<ApplicationDbContext>)Activator.CreateInstance(typeof(ApplicationDbContextFactory))!;

        // Empty arguments, as the tools pass with none given; CanConnect shows the factory's
        // connection settings reach the database.
        using var context = factory.CreateDbContext([]);
        Assert.True(context.Database.CanConnect());
    }

    [Fact]
    public void Encryption_round_trips_with_the_key_and_fails_with_another()
    {
        // The round trip uses one 32-character key; a different key of the same length must throw
        // something, while non-Base64 input must throw exactly System.Exception, since
        // Assert.Throws rejects subclasses where ThrowsAny accepts them.
        var encrypted = EncryptionService.EncryptResourceObjectId("code=abc&state=xyz", "0123456789abcdef0123456789abcdef");

        Assert.Equal("code=abc&state=xyz", EncryptionService.DecryptResourceObjectId(encrypted, "0123456789abcdef0123456789abcdef"));
        Assert.ThrowsAny<Exception>(() => EncryptionService.DecryptResourceObjectId(encrypted, "fedcba9876543210fedcba9876543210"));
        Assert.Throws<Exception>(() => EncryptionService.DecryptResourceObjectId("not base64!", "0123456789abcdef0123456789abcdef"));
    }

    [Theory]
    [InlineData("aura.example", null, "http://aura.example")]
    [InlineData("https://aura.example:8443/server/login", "/oauth/authorize", "https://aura.example:8443/server/oauth/authorize")]
    [InlineData("http://aura.example/other/path", null, "http://aura.example")]
    public void FormatServerUrl_keeps_scheme_authority_and_the_server_path(string url, string? append, string expected)
    {
        Assert.Equal(expected, Utils.FormatServerUrl(url, append));
    }

    [Fact]
    public void FormatServerUrl_refuses_an_empty_or_invalid_url()
    {
        // Whitespace and a host containing a space must both throw ArgumentException rather than
        // yield a URL.
        Assert.Throws<ArgumentException>(() => Utils.FormatServerUrl(" "));
        Assert.Throws<ArgumentException>(() => Utils.FormatServerUrl("aura server.example"));
    }

    [Fact]
    public void FormatStrForSqlIN_quotes_and_escapes_each_value_once()
    {
        // The input mixes an already quoted value ('a'), an already escaped one (it''s), a raw
        // apostrophe (b'c) and a bare value (d), with and without spaces after commas; each must
        // come out quoted once with its apostrophe doubled once.
        Assert.Equal("('a','it''s','b''c','d')", ExtensionMethods.FormatStrForSqlIN("'a', 'it''s',b'c,d", true));
    }

    [Theory]
    [InlineData("1234567", 0, "123-4567")]
    [InlineData("09 123 4567", 64, "091234567")]
    public void ToPhoneNumber_formats_each_digit_once_and_keeps_a_New_Zealand_number(string number, long region, string expected)
    {
        // Seven digits with region 0 get a dash after the third (123-4567); with region 64 the
        // spaces of 09 123 4567 are removed and no dash is added.
        Assert.Equal(expected, number.ToPhoneNumber("", region));
    }

    [Fact]
    public void CreateJsonError_writes_a_message_with_quotes_and_backslashes_as_valid_json()
    {
        // The message holds quotes and backslashes; parsing the result with System.Text.Json
        // proves they were escaped, and ErrorMessage must read back unchanged.
        var json = ExtensionMethods.CreateJsonError("Path \"C:\\Temp\" not found", "x", ExtensionMethods.JsonDataType.dtString);

        using var error = System.Text.Json.JsonDocument.Parse(json);
        Assert.Equal("Path \"C:\\Temp\" not found", error.RootElement.GetProperty("ErrorMessage").GetString());
    }

    [Fact]
    public void Protected_keys_survive_a_second_start_and_AddEncFile_reads_them()
    {
        Host.CreateDefaultBuilder().AppProtectionInitialize();
        // The first start creates or loads the keys; this key is kept to compare after the second
        // start.
        var key = AppProtection.GetNamedPipeKey();

        // a second start reads the keys back from the .enc file
        typeof(AppProtection).GetField("_smartHubPasswords", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, null);
        // With the static cache nulled, initializing again must read the same key back from the
        // .enc file, not generate a new one.
        Host.CreateDefaultBuilder().AppProtectionInitialize();
        Assert.Equal(key, AppProtection.GetNamedPipeKey());

        // AddEncFile must decrypt that file into configuration with both keys under the Passwords
        // section.
        var configuration = new ConfigurationBuilder().AddEncFile(AppProtection.GetEclipseSmartHubEncFile()).Build();
        Assert.Equal(key, configuration["Passwords:NamedPipePasscode"]);
        Assert.Equal(AppProtection.GetDatabaseKey(), configuration["Passwords:DatabasePasscode"]);
    }
}
