/*
 * Carries the current phase, the entity type being processed and the running per-type counts to
 * ImportProgressed handlers.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Normezo.Punchline.Feature
{
    public class ImportProgressedEventArgs : EventArgs
    {
        public UploadPhase Phase { get; set; }
        public EntityType EntityType { get; set; }
        public ImportResult CurrentResult { get; set; }
    }
}
