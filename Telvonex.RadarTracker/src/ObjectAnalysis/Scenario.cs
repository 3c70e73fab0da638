/*
 * Holds a scenario id and an object id and matches them against given ids. Both ids must be
 * positive, so a zero or negative id never matches anything.
 */
using System;

namespace Telvonex.RadarTracker.ObjectAnalysis
{
    [Serializable]
    public class Scenario
    {
        public Scenario(int scenarioId, int objectId)
        {
            ScenarioId = scenarioId;
            ObjectId = objectId;

        }

        public int ObjectId { get; }
        public int ScenarioId { get; }
        private bool HasValidValues => (ObjectId > 0 && ScenarioId > 0);

        public bool HasBeenTriggered(int objectId) => (HasValidValues && (ObjectId == objectId));
        public bool CorrectScenarioAndFrame(int scenarioId, int objectId) => ((ScenarioId == scenarioId) && (ObjectId == objectId) && HasValidValues);
    }
}
