using global::JaldaLin;
using global::JaldaLin.Host;
using global::JaldaLin.Keypad;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Tests.JaldaLinApp;

[TestClass]
public class KeypadTests
{
    private static Input Type(params Token[] tokens)
    {
        // As KeypadView feeds its buttons: each press goes through KeypadInput.HandleInput.
        var input = new Input();
        foreach (var token in tokens)
            KeypadInput.HandleInput(input, token);
        return input;
    }

    [TestMethod]
    public async Task AKeypadLineSelectsFixturesOneToFour()
    {
        JaldaLinHost.Start();
        var firmware = new FirmwareVersion(5, 10, 2, VersionType.Universal).VersionNumber;
        DataService.Instance.AddLights(Enumerable.Range(1, 5).Select(n => new LightEntity
        {
            Uuid = 0x7100 + n, Name = n.ToString(), ProdId = 1, HwRev = 1, NameReceived = true,
            UpdatedAt = Environment.TickCount, FirmwareVersionBuildNumber = firmware,
        }).ToList());
        KeypadAdapter.FromApp(); // as KeypadTestPage fills the keypad from the app

        var input = Type(Token.Digit_1, Token.Through, Token.Digit_4, Token.SELECT, Token.ENTER);
        Assert.IsTrue(input.Validate(strict: true));
        await CommandExecutorHelper.Execute(new CommandExecutorApp(), InputCompiler.Compile(input));

        var selected = DataService.Instance.GetLights().Where(l => l.Uuid > 0x7100 && l.Uuid <= 0x7105 && l.IsIdentifyActive).Select(l => l.Name);
        CollectionAssert.AreEquivalent(new[] { "1", "2", "3", "4" }, selected.ToArray());

        // 1 + 2 STORE with the store name 7, then LOAD 7 ENTER
        // loads it without an alert; LOAD 8 ENTER, never stored, gives the store's own message.
        // KeypadLogging ticked, as the logging features popup sets it.
        var categories = Logger.ActiveCategories;
        Logger.ActiveCategories = ["KeypadLogging"];
        var store = new Input();
        foreach (var token in new[] { Token.Digit_1, Token.Plus, Token.Digit_2 })
            KeypadInput.HandleInput(store, token);
        KeypadInput.HandleInput(store, Token.STORE, "7");
        KeypadInput.HandleInput(store, Token.ENTER);
        await CommandExecutorHelper.Execute(new CommandExecutorApp(), InputCompiler.Compile(store));
        await CommandExecutorHelper.Execute(new CommandExecutorApp(), InputCompiler.Compile(Type(Token.LOAD, Token.Digit_7, Token.ENTER)));
        Logger.ActiveCategories = categories;
        // The log file is written from a queue: its last lines may still be on their way.
        for (var wait = 0; wait < 50 && !Logger.GetContent().Contains("store: 7, count: 2"); wait++)
            await Task.Delay(100);
        StringAssert.Contains(Logger.GetContent(), "store: 7, count: 2");
        var missing = await Assert.ThrowsExceptionAsync<Exception>(() =>
            CommandExecutorHelper.Execute(new CommandExecutorApp(), InputCompiler.Compile(Type(Token.LOAD, Token.Digit_8, Token.ENTER))));
        Assert.AreEqual("Store with name 8 was not found", missing.Message);
    }

    [TestMethod]
    public void AKeypadLineTheCompilerRejectsIsRefused()
    {
        // SELECT with no fixtures matches no pattern: the pad disables SELECT on an empty line,
        // ENTER after an open "1 +", and the whole line fails the strict check before
        // InputCompiler (as KeypadTest.CreateCommand refuses it).
        var pad = new Keypad<ConsoleKeypadButton>();
        KeypadInput.Validate(pad, new Input());
        Assert.IsFalse(pad.Tokens[Token.SELECT].IsEnabled);
        KeypadInput.Validate(pad, Type(Token.Digit_1, Token.Plus));
        Assert.IsFalse(pad.Tokens[Token.ENTER].IsEnabled);
        Assert.IsFalse(Type(Token.SELECT, Token.ENTER).Validate(strict: true));
    }

    private sealed class LoadRecorder : ICommandExecutor
    {
        public string Loaded;
        public void ExecuteSelect(List<KeypadLight> selection) { }
        public void ExecuteClear() { }
        public void ExecuteStore(List<KeypadLight> selection, string name) { }
        public Task ExecuteLoad(string name) { Loaded = name; return Task.CompletedTask; }
        public void ExecuteRuntime(List<KeypadLight> selection, int value) { }
    }

    [TestMethod]
    public async Task LoadFollowedByAStoreNumberLoadsThatStore()
    {
        // LOAD 3 ENTER passes validation; it compiles to the LOAD key's (valueless) argument and the typed 3.
        var input = Type(Token.LOAD, Token.Digit_3, Token.ENTER);
        Assert.IsTrue(input.Validate(strict: true));
        var executor = new LoadRecorder();
        await CommandExecutorHelper.Execute(executor, InputCompiler.Compile(input));
        Assert.AreEqual("3", executor.Loaded);
    }
}
