// Stand-in for the game server (it can't be had here): the HTTP side. An HttpListener bound to
// 127.0.0.1 only hands each request to Game, one at a time.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Usable in-process: Start(0) binds a free loopback port and returns it; Stop() ends it.
    /// </summary>
    public class Server
    {
        private readonly Game _game;
        private HttpListener _listener;
        private Thread _thread;

        public Server() : this(GameData.Load())
        {
        }

        public Server(GameData data)
        {
            _game = new Game(data);
        }

        public Game Game { get { return _game; } }

        public int Port { get; private set; }

        public string Url { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>
        /// Where each request is told ("POST /spin -> 200"); none when null.
        /// </summary>
        public Action<string> Log { get; set; }

        public int Start(int port)
        {
            for (var attempt = 0; ; attempt++)
            {
                var p = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException)
                {
                    listener.Close();
                    if (port != 0 || attempt > 10)
                        throw;
                    continue;
                }
                _listener = listener;
                Port = p;
                break;
            }

            _game.BundleUrl = Url + "/bundles/";
            _thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            _thread.Start();
            return Port;
        }

        public void Stop()
        {
            if (_listener == null)
                return;
            _listener.Stop();
            _listener.Close();
            _listener = null;
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Loop()
        {
            var listener = _listener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                var request = new Request(context.Request.Url.AbsolutePath, context.Request.Headers["userId"],
                    context.Request.ContentType, body, context.Request.Url.Query);
                lock (_game)
                    reply = _game.Handle(request);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Game server stand-in: " + e);
                reply = Reply.Error(500, SlotExtraLibrary.Helpers.ErrorCodes.ErrorCodes.InternalServerError);
            }

            var log = Log;
            if (log != null)
                log(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " -> " + reply.Status);
            try
            {
                var bytes = Encoding.UTF8.GetBytes(reply.Body);
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to answer.
            }
        }
    }
}
