// Stand-in for the Reiss server: answers GET /health, 200 with the right token and 401 with another.
using System;
using System.Net;

namespace Reiss
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://localhost:8008/";
            var token = args.Length > 1 ? args[1] : "DEFAULT_TOKEN";

            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine($"Reiss: listening on {prefix}");

            while (true)
            {
                var context = listener.GetContext();
                var request = context.Request;
                var status = request.HttpMethod != "GET" || request.Url.AbsolutePath != "/health"
                    ? HttpStatusCode.NotFound
                    : request.Headers["Authorization"] == "Bearer " + token
                        ? HttpStatusCode.OK
                        : HttpStatusCode.Unauthorized;

                context.Response.StatusCode = (int)status;
                context.Response.Close();
                Console.WriteLine($"Reiss: {request.HttpMethod} {request.Url.PathAndQuery} -> {(int)status} {status}");
            }
        }
    }
}
