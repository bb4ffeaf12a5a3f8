// Stand-in for the Melbenia intranet server: start (dotnet run -- --urls http://127.0.0.1:8888 [--seed PATH])
Melbenia.Server.Servidor.Build(args).Run();
