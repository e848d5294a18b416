using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JaldaLin;

public class BleCommand
{
    private const string TAG = "BleCommand";
    private readonly Dictionary<BleCommandParam, string> _parameters;
    private const string PREFIX = "s";

    public BleCommand()
    {
        _parameters = new Dictionary<BleCommandParam, string>();
    }

    public void AddParam(BleCommandParam param, string value)
    {
        _parameters.Add(param, value);
    }

    public void AddParam(BleCommandParam param, byte[] value)
    {
        var encodedValue = Convert.ToBase64String(value);
        _parameters.Add(param, encodedValue);
    }

    public byte[] GetParamBytes(BleCommandParam param)
    {
        return Convert.FromBase64String(_parameters[param]);
    }

    public override string ToString()
    {
        return ToRawString();
    }
    
    public string ToRawString()
    {
        var parameterStrings = _parameters.Select(x => string.IsNullOrEmpty(x.Value) 
            ? $"{PREFIX}{(int)x.Key}" 
            : $"{PREFIX}{(int)x.Key}={x.Value}");

        return string.Join("&", parameterStrings) + "\n";
    }
    
    public static BleCommand FromRawString(string raw)
    {
        try
        {
            if (!raw.EndsWith("\n")) throw new Exception("command string must end in '\\n'");

            var dict = raw.Substring(0, raw.Length - 1).Split('&').Select(x => x.Split(new[] { '=' }, 2)).ToDictionary(x => x.First(), x => x.ElementAtOrDefault(1));
            var command = new BleCommand();
            foreach (var kvp in dict)
            {
                var param = (BleCommandParam)int.Parse(kvp.Key.Replace(PREFIX, string.Empty));
                command.AddParam(param, kvp.Value);
            }

            return command;
        }
        catch (Exception e)
        {
#if DEBUG
            System.Diagnostics.Debugger.Break();
#endif
            Logger.Error(TAG, e);
        }

        return null;
    }   
    
    public byte[] ToBytes()
    {
        var rawCommand = ToRawString();
        return Encoding.ASCII.GetBytes(rawCommand);
    } 
    
    public static BleCommand FromBytes(byte[] bytes)
    {
        try
        {
            return FromRawString(Encoding.ASCII.GetString(bytes));
        }
        catch (Exception e)
        {
#if DEBUG
            System.Diagnostics.Debugger.Break();
#endif
            Logger.Error(e.Message);

        }

        return null;
    }
    
    public IEnumerable<byte[]> ToByteChunks()
    {
        var bytes = ToBytes();
        var chunks = SelmerelUtils.Split(bytes, 20).Select(chunk => chunk.ToArray());
        return chunks;
    }
}
