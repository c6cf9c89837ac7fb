// Plain stand-in for the networked price scale, a device: it listens on 127.0.0.1 on the port in the
// setting SCALE_PORT (4001 when unset) and takes the PLU lines that Mdll sends, one line a PLU.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

public class Scale
{
    private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, int.Parse(Environment.GetEnvironmentVariable("SCALE_PORT") ?? "4001"));

    public Scale()
    {
        _listener.Start();
    }

    /// <summary>
    /// Takes the next connection and returns its lines once the sender closes it.
    /// </summary>
    public List<string> Receive()
    {
        using TcpClient client = _listener.AcceptTcpClient();
        using StreamReader reader = new StreamReader(client.GetStream());
        List<string> lines = new List<string>();
        for (string line; (line = reader.ReadLine()) != null;)
        {
            lines.Add(line);
        }
        return lines;
    }

    public static void Main()
    {
        Scale scale = new Scale();
        Console.WriteLine("Scale stand-in listening on " + scale._listener.LocalEndpoint);
        while (true)
        {
            List<string> lines = scale.Receive();
            Console.WriteLine("Received " + lines.Count + " PLU");
            lines.ForEach(Console.WriteLine);
        }
    }
}
