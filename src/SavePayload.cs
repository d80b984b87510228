/*
 * Carries every value one call of Save.Execute reads, from screen size and tracker serials to
 * hotkeys and resolution.
 */
using JalmeDor;
using System.Collections.Generic;
using CalbeRix.Configuration;
namespace JalmeDor
{
    class SavePayload
    {
        public string s_projectPath { get; set; }
        public int s_selectedUnitIndex { get; set; }
        public string s_screenHeightValue { get; set; }
        public string s_screenWidthValue { get; set; }
        public string s_cameraPuckIDValue { get; set; }
        public string s_calibrationPuckIDValue { get; set; }
        /// <summary>
        /// Save sets and clears bSaveNeeded on these objects while rewriting Input.ini, so their
        /// flags change during a save.
        /// </summary>
        public List<HotkeyHelper> s_hotkeys { get; set; }
        public Dimensions s_selectedResolution { get; set; }
    }
}
