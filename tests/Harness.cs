using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the program joins it: the host's scenes on the engine stand-in, against the stand-in
// server started here on a free loopback port, with a fresh data folder and device id for each game.
public static class Game
{
    static readonly Dictionary<string, int> servers = new Dictionary<string, int>();
    static string serverData;
    static readonly string temp = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    public static string DataPath { get; private set; }
    public static string Device { get; private set; }

    // Starts a new game (or brings a player back with its device and data folder); serverSettings are the
    // stand-in server's own settings, one server a set.
    public static void Boot(string device = null, string dataPath = null, string serverSettings = "", bool server = true, bool run = true)
    {
        Device = device ?? Guid.NewGuid().ToString("N");
        DataPath = dataPath ?? Path.Combine(temp, Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("STANDIN_DEVICE_ID", Device);
        Environment.SetEnvironmentVariable("STANDIN_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("STANDIN_AD_RESULT", null);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + (server ? Server(serverSettings) : FreePort()));
        Engine.Reset();
        Host.RegisterScenes();
        Engine.Boot("Init");
        if (run) Engine.RunUntilIdle();
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static int Server(string settings)
    {
        if (!servers.TryGetValue(settings, out int port))
        {
            servers[settings] = port = FreePort();
            StandInServer.Start(new[] { port.ToString(), "--data", Path.Combine(temp, port + ".json") }
                .Concat(settings.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }
        serverData = Path.Combine(temp, port + ".json");
        return port;
    }

    // What the stand-in server keeps of this game's player.
    public static string ServerRecord() =>
        System.Text.Json.JsonDocument.Parse(File.ReadAllText(serverData)).RootElement.GetProperty(ServerTool.Service).GetProperty(ServerTool.GetCUID()).GetRawText();

    public static string Do(string line) => Host.Execute(line);

    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    public static GameObject Find(string name) => All().FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? All().FirstOrDefault(o => o.name == name);

    public static IEnumerable<GameObject> All() => Engine.Roots().SelectMany(Tree);

    static IEnumerable<GameObject> Tree(GameObject go) =>
        new[] { go }.Concat(Enumerable.Range(0, go.transform.childCount).SelectMany(i => Tree(go.transform.GetChild(i).gameObject)));

    public static T Get<T>() => All().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    public static List<T> Active<T>() => All().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToList();

    // The open popups of the game's PopupManager, by their sort, with their text.
    public static List<(POPUP sort, string text)> Popups() =>
        Active<Popup>().Select(p => (p.sort, p.GetComponentInChildren<Text>()?.text)).ToList();
}
