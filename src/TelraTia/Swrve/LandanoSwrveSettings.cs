/*
 * Process-wide static switch, on by default, that can be read and changed from anywhere.
 */
using UnityEngine;

namespace TelraTia.Swrve
{
  public static class LandanoSwrveSettings
  {
    public static bool AreResourceUpdateHandlersEnabled { get { return m_AreResourceUpdateHandlersEnabled; } set { m_AreResourceUpdateHandlersEnabled = value; } }

    private static bool m_AreResourceUpdateHandlersEnabled = true;
  }
}
