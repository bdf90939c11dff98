// The tests' harness: each test gets the servers' stand-in on a free port with its own reply
// folder and its own data folder, a player started afresh (the project's static state and
// singletons reset), and short helpers to write replies and read what the server received.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Stubs.Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    public abstract class AppTest : IDisposable
    {
        protected readonly string Replies;
        protected readonly string Data;
        protected readonly StubServer Server;

        protected AppTest()
        {
            string root = Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N"));
            Replies = Directory.CreateDirectory(Path.Combine(root, "replies")).FullName;
            Data = Directory.CreateDirectory(Path.Combine(root, "data")).FullName;
            Server = new StubServer(Replies) { Print = false }.Start();
            Environment.SetEnvironmentVariable("STUB_SERVER", Server.Url);
            Environment.SetEnvironmentVariable("STUB_DATA", Data);
            foreach (string name in new[] { "STUB_VOICE_SCORE", "STUB_LANGUAGE", "STUB_VIDEO_SECONDS" })
                Environment.SetEnvironmentVariable(name, null);
            ResetStatics();
        }

        static Dictionary<FieldInfo, object> initialStatics;

        /// <summary>Puts the project's static fields back to their first values and forgets its singletons.</summary>
        static void ResetStatics()
        {
            Player.Reset();
            Type[] types = typeof(GlobalVars).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToArray();
            if (initialStatics == null)
            {
                initialStatics = new Dictionary<FieldInfo, object>();
                foreach (Type t in types)
                {
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsLiteral) initialStatics[f] = f.GetValue(null);
                }
            }
            foreach (var pair in initialStatics) pair.Key.SetValue(null, pair.Value);
            foreach (Type t in types)
                for (Type b = t.BaseType; b != null; b = b.BaseType)
                    if (b.IsGenericType && b.Namespace == null && b.Name.StartsWith("Singleton"))
                        b.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
        }

        /// <summary>Stores the reply for a path ("api/user/init"), or for a path and one field value ("api/getSchool@city_id=1").</summary>
        protected void Reply(string path, object json)
        {
            string file = Path.Combine(Replies, path + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, json as string ?? JsonConvert.SerializeObject(json));
        }

        protected static object Ok(object data) { return new { errorcode = 0, msg = "ok", data, info = data }; }

        protected void Start(string scene, float seconds = 0.5f)
        {
            Player.Start(scene);
            Player.Run(seconds);
        }

        protected static void Run(float seconds) { Player.Run(seconds); }
        protected static void Tap(string path) { Player.Tap(path); }
        protected static string Show(string path = null) { return Player.Show(path); }
        protected static bool Shown(string path) { return Player.Find(path) != null; }

        /// <summary>What the program printed (the log and the stand-ins of the phone's SDKs) while the action ran.</summary>
        protected static string Output(Action action)
        {
            TextWriter old = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); } finally { Console.SetOut(old); }
            return writer.ToString();
        }

        /// <summary>Writes the start of a PNG file: its signature and IHDR size, all the texture stand-in reads.</summary>
        protected static void Png(string file, int w, int h)
        {
            byte[] png = new byte[24];
            new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52 }.CopyTo(png, 0);
            png[18] = (byte)(w >> 8); png[19] = (byte)w; png[22] = (byte)(h >> 8); png[23] = (byte)h;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, png);
        }

        /// <summary>The requests the server received for a path, oldest first.</summary>
        protected ReceivedRequest[] Sent(string path) { return Server.Requests.Where(r => r.Path == path).ToArray(); }

        public void Dispose()
        {
            Player.Reset();
            Server.Dispose();
        }
    }
}
