using System;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    /// <summary>
    /// This class converts the models used in services to ui related models (kind of mapper)
    /// </summary>
    public static class ModelsConverter
    {
        /// <summary>
        /// Maps a service engine type to its interface counterpart; the service name
        /// ThreatTrackDatabase becomes ThreatTrack here.
        /// </summary>
        public static Models.AutoUpdateEntity ToAutoUpdateEntity(this Services.Models.EngineType type)
        {
            switch (type)
            {
                case Services.Models.EngineType.AntiPhishing:
                    return Models.AutoUpdateEntity.AntiPhishing;

                case Services.Models.EngineType.BitDefender:
                    return Models.AutoUpdateEntity.BitDefender;

                case Services.Models.EngineType.WebGrade:
                    return Models.AutoUpdateEntity.WebGrade;

                case Services.Models.EngineType.Kaspersky:
                    return Models.AutoUpdateEntity.Kaspersky;

                case Services.Models.EngineType.ProductUpdates:
                    return Models.AutoUpdateEntity.ProductUpdates;

                case Services.Models.EngineType.ThreatTrackDatabase:
                    return Models.AutoUpdateEntity.ThreatTrack;

                // The other engines map as Converter maps them; it throws for a type it does not know.
                default:
                    return Converter.ToAutoUpdateEntity(type);
            }
        }

        /// <summary>
        /// Inverse of ToAutoUpdateEntity; the two switches must stay in step so a value survives a
        /// round trip.
        /// </summary>
        public static Services.Models.EngineType ToEngineType(this Models.AutoUpdateEntity entity)
        {
            switch (entity)
            {
                case Models.AutoUpdateEntity.AntiPhishing:
                    return Services.Models.EngineType.AntiPhishing;

                case Models.AutoUpdateEntity.BitDefender:
                    return Services.Models.EngineType.BitDefender;

                case Models.AutoUpdateEntity.Kaspersky:
                    return Services.Models.EngineType.Kaspersky;

                case Models.AutoUpdateEntity.ProductUpdates:
                    return Services.Models.EngineType.ProductUpdates;

                case Models.AutoUpdateEntity.ThreatTrack:
                    return Services.Models.EngineType.ThreatTrackDatabase;

                case Models.AutoUpdateEntity.WebGrade:
                    return Services.Models.EngineType.WebGrade;

                // The other engines map as Converter maps them; it throws for a value it does not know.
                default:
                    return Converter.ToEngineType(entity);
            }
        }
    }
}
