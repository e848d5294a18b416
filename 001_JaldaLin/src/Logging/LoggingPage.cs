/*
 * Declares nine classes in the logging namespace, each with an empty body.
 */
namespace JaldaLin.Logging;

public class ArtNet
{
    
}

public class Connection
{
    
}

public class Simulation
{
    
}

public class Wifi
{
    
}
public class KeypadLogging
{
    
}

public class PassControlLogging
{
    
}

public class Wheel
{
    
}

public class RemoteControl
{
    
}

public class Downloads
{
    
}
