/*
 * A panel type that adds no members to AbstractPanel.
 */
using UnityEngine;

namespace Com
{
    public class LoginPanel : AbstractPanel
    {
    }
}
