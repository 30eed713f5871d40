// Stand-in for the game's web server: serves a folder over HTTP on 127.0.0.1; register.php/update.php log their form and answer "success".
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public static class ContentServer
{
	static HttpListener listener;

	public static string Start(string root)
	{
		root = Path.GetFullPath(root);
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string url = "http://127.0.0.1:" + port;
		listener = new HttpListener();
		listener.Prefixes.Add(url + "/");
		listener.Start();
		var l = listener;
		new Thread(() => {
			while (l.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); } catch { return; }
				try { Serve(ctx, root); } catch (Exception e) { UnityEngine.Debug.Log("ContentServer: " + e.Message); }
				finally { ctx.Response.Close(); }
			}
		}) { IsBackground = true }.Start();
		return url;
	}

	public static void Stop()
	{
		if (listener != null) listener.Close();
		listener = null;
	}

	static void Serve(HttpListenerContext ctx, string root)
	{
		string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
		byte[] body = null;
		if (ctx.Request.HttpMethod == "POST" && (path.EndsWith("register.php") || path.EndsWith("update.php")))
		{
			string text = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
			var form = HttpUtility.ParseQueryString(text);
			UnityEngine.Debug.Log("POST " + path + ": " + string.Join(", ", form.AllKeys.Select(k => k + "=" + form[k])));
			body = Encoding.UTF8.GetBytes("success");
		}
		else if (ctx.Request.HttpMethod == "GET")
		{
			string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
			if (file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file)) body = File.ReadAllBytes(file);
		}
		if (body == null) { ctx.Response.StatusCode = 404; return; }
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body, 0, body.Length);
	}
}
