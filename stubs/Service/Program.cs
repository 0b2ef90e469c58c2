// Starts the stand-in for the remote email and invoice service (see StandInService.cs).
VALNEVIK.Popeye.Stubs.Service.StandInService.Build(args).Run();
