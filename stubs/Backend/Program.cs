// Stand-in for the company's REST backend: starts it, e.g.
//   dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080
QuataTix.Backend.BackendServer.Build(args).Run();
