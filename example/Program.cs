// The start: plays the Unity player's part. dotnet run --project example -- [settings] <scene> [steps]
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            System.Console.WriteLine("usage: [screen=WxH] [locale=CODE] [network=on|off] [ghost=CLASS] <scene> [wait=S|send=OBJ:MSG[:ARG]|press=OBJ|key=KEY|place=OBJ:X,Y[,Z]|load=SCENE|answer=BUTTON|app=pause|resume|show=OBJ ...]");
            return 2;
        }
        Host.Run(args);
        return 0;
    }
}
