/*
 * Reads schedules and clock state from a device over its REST interface. LoadSchedulesAsync posts
 * a SOAP GetEventInstances request and takes the first Recurring topic in the reply. It turns the
 * Value elements of that topic's first SimpleItemInstance into Schedule objects, built from each
 * element's text and NiceName attribute. IsClockSyncAsync reads the device date and compares it
 * with the local clock within a tolerance.
 */
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Network;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Telvonex.RadarTracker.Radar.Schedules
{
    public class ScheduleService : IScheduleService
    {
        private readonly IRestApi restApi = new DeviceService();

        public async Task<List<Schedule>> LoadSchedulesAsync(Device device)
        {
            var response = await Task.Run(() => restApi.CallPostMethod(device, "/vapix/services", Encoding.UTF8.GetBytes("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://www.w3.org/2003/05/soap-envelope\"" +
                " xmlns:SOAP-ENC=\"http://www.w3.org/2003/05/soap-encoding\"" +
                " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"" +
                " xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" +
                "<SOAP-ENV:Body><m:GetEventInstances xmlns:m=\"http://www.telvonex.com/vapix/ws/event1\"/>" +
                "</SOAP-ENV:Body>" +
                "</SOAP-ENV:Envelope>")))
                .ConfigureAwait(false);


            var xDoc = XElement.Load(new StringReader(response));

            var topics = (XNamespace)"http://www.telvonex.com/2009/event/topics";
            var dndNamespace = (XNamespace)"http://www.telvonex.com/vapix/ws/event1";

            // Only the first Recurring element anywhere in the reply is used.
            var dayNightNode = xDoc.Descendants(topics + "Recurring").FirstOrDefault();

            var valueNodes = dayNightNode?.Descendants(dndNamespace + "SimpleItemInstance").FirstOrDefault()?.Elements(dndNamespace + "Value");

            var schedules = new List<Schedule>();
            // A reply lacking the Recurring topic or its SimpleItemInstance yields an empty list
            // rather than an error.
            if (valueNodes == null)
            {
                return schedules;
            }

            foreach (var node in valueNodes)
            {
                // A Value element without NiceName stops the whole load with an exception instead
                // of being skipped.
                var attribute = node.Attribute(dndNamespace + "NiceName") ?? throw new NullReferenceException("No attribute with the name 'NiceName' was found.");
                schedules.Add(new Schedule(node.Value, attribute.Value));
            }

            return schedules;
        }

        /// <summary> Checks if the device clock is synced and taking into account the specified tolerance. </summary>
        /// <param name="device">The device to check time from.</param>
        /// <param name="tolerance">Specifies a tolerance for non-exact time comparisons.</param>
        /// <returns> True if synced, otherwise false. </returns>
        public async Task<bool> IsClockSyncAsync(Device device, TimeSpan tolerance)
        {
            const string apiPath = "telvonex-cgi/admin/date.cgi";
            var parameter = "action=get";

            var callGetMethodResult = await Task.Run(() => restApi.CallGetMethod(device, apiPath, parameter))
                .ConfigureAwait(false);

            // The device reply is parsed with the current culture's rules, and text that does not
            // parse throws.
            if (!DateTime.TryParse(callGetMethodResult, out var dateTimeFromDevice))
            {
                throw new Exception("Failed parse date time");
            }

            var timeSpan = DateTime.Now - dateTimeFromDevice;
            // The sign of the difference is ignored and the bound is strict. A device 3 s behind
            // with a 5 s tolerance counts as synced, exactly 5 s does not, and a zero tolerance
            // never succeeds.
            return (Math.Abs(timeSpan.TotalSeconds) < tolerance.TotalSeconds);
        }
    }
}
