// The designer IDE start (issue 9): the shortest Main, handing the designer's shell form to 082's TransferProgram,
// which checks the licence, initializes the client and runs the form.
using System;
using Selmerel.IDE;
using Selmerel.Lorlavia;

static class Program
{
    [STAThread]
    static void Main(string[] args) =>
        TransferProgram.RunApplication(args, new ApplicationDifferentiatorSettings { FormType = typeof(StudioFormBase) });
}
