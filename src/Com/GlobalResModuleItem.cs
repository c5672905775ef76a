/*
 * Bundles a global resource module with its dependency arrays, per-stage start and finish flags,
 * and a name.
 */
using System.Collections.Generic;

namespace Com
{
    class GlobalResModuleItem
    {
        public IGlobalResModule module;
        public List<IGlobalResModule[]> dependModules;

        public bool[] stageStarted;
        public bool[] stageFinished;
        public string name;
    }
}
