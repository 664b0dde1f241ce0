// Stand-in for an Aura server. Start: dotnet run --project stubs/AuraServer -- --urls http://127.0.0.1:5300
await AuraServer.AuraStandIn.Create(args).RunAsync();
