// The designer IDE start (issue 9): the shortest Main, handing the designer's shell form to 082's TransferProgram,
// which checks the licence, initializes the client and runs the form. As the ReportMiner clients' App does, it sets
// first the product type (the designer, which the in-process server and the licence screens check for) and the icon
// manager (error boxes read it).
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Lorlavia;
using Selmerel.Resources;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        JaldaLinContext.ProductType = ProductType.ClientFull;
        JaldaLinContext.Client.IconManager = new IconManagerImp();
        TransferProgram.RunApplication(args, new ApplicationDifferentiatorSettings { FormType = typeof(StudioFormBase) });
    }
}
