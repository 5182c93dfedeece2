/*
 * Each sample object goes to Show along with the base type to read it back as. Show prints the
 * JSON it was written as, deserializes that JSON as the base type, and prints which concrete type
 * came back and how it serializes again. Comparing the two outputs shows whether the derived type
 * and its fields survive a round trip through the base type.
 */
using System;
using Newtonsoft.Json;
using JALNOBEX.AppServer.Types;
using JALNOBEX.AppServer.Types.Maps;

namespace AppServerTypesExample
{
    /// <summary>
    /// Builds a few application-server API types, writes each as JSON with WebApiConverter (a response)
    /// and reads it back as its abstract or polymorphic base (a request), printing both.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // AllowedContent values are combined as flags with |.
            Url url = new Url
            {
                Id = Guid.NewGuid(),
                Name = "Front door page",
                UrlLink = "http://127.0.0.1/door",
                RefreshInterval = TimeSpan.FromSeconds(30),
                AllowedContent = AllowedContent.Forms | AllowedContent.Scripts,
                Fixed = true,
            };
            Show<Resource>(url);

            // Areas are fractions of the whole: item 1 covers the top half (Top 0 to Bottom 0.5)
            // and item 2 the bottom half (0.5 to 1).
            Layout layout = new Layout
            {
                Name = "Two by one",
                LayoutItems = new[]
                {
                    new LayoutItem { Order = 1, Area = new Area { Bottom = 0.5f, Top = 0, Right = 1, Left = 0 } },
                    new LayoutItem { Order = 2, Area = new Area { Bottom = 1, Top = 0.5f, Right = 1, Left = 0 } },
                },
            };
            Show<Resource>(layout);

            NVR nvr = new NVR
            {
                Name = "Recorder 1",
                Properties = ServerProperties.SharedConfiguration | ServerProperties.AuxSupported,
                ValnebexHardware = true,
            };
            // Read back as Server, not Resource.
            Show<Server>(nvr);

            // GetSampleObject returns a base-typed object, so it is cast to Map before its name is
            // replaced.
            Map map = (Map)new Map().GetSampleObject();
            map.Name = "Ground floor";
            Show<Resource>(map);
        }

        private static void Show<TBase>(object value)
        {
            string json = JsonConvert.SerializeObject(value, Formatting.Indented);
            Console.WriteLine("{0} written as JSON:", value.GetType().Name);
            Console.WriteLine(json);

            // The JSON is read as the base type, so the printed name shows which concrete type
            // deserialization produced.
            TBase read = JsonConvert.DeserializeObject<TBase>(json);
            Console.WriteLine("read back as {0}: {1}", typeof(TBase).Name, read.GetType().FullName);
            Console.WriteLine(JsonConvert.SerializeObject(read));
            Console.WriteLine();
        }
    }
}
