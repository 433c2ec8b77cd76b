/*
 * Holds the description and runtime status of one plug-in: name, description, documentation,
 * version, ranking, and flags for activation, compatibility, professional mode, needed elevation
 * and actual elevation. Each property is a plain get/set over a private field with no validation.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace libInterface
{
    /// <summary>
    /// As a struct it is copied on assignment and when read through a property or indexer, so
    /// setting a property on such a copy leaves the stored value unchanged. Defaults are null
    /// strings, false flags and ranking 0.
    /// </summary>
    public struct plugInState
    {
        private string strPlugInName;
        private string strPlugInDescription;
        private string strPlugInDocs;
        private string strPlugInVersion;
        private int iRanking;
        private bool bActivated;
        private bool bCompatible;
        private bool bRunsElevated;
        private bool bProfessionalMode;
        private bool boolNecessaryElevation;

        public string Name { get => strPlugInName; set => strPlugInName = value; }
        public string Description { get => strPlugInDescription; set => strPlugInDescription = value; }
        public string Documentation { get => strPlugInDocs; set => strPlugInDocs = value; }
        public string Version { get => strPlugInVersion; set => strPlugInVersion = value; }
        public int Ranking { get => iRanking; set => iRanking = value; }
        public bool Compatible { get => bCompatible; set => bCompatible = value; }

        public bool Activated { get => bActivated; set => bActivated = value; }
        public bool ProfessionalMode { get => bProfessionalMode; set => bProfessionalMode = value; }
        public bool NeedsElevatedRights { get => boolNecessaryElevation; set => boolNecessaryElevation = value; }
        public bool RunsElevated { get => bRunsElevated; set => bRunsElevated = value; }
    }
}
