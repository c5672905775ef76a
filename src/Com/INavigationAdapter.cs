/*
 * Navigation bar hooks: two click handlers and three visibility checks answered as bools.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Com
{
    public interface INavigationAdapter
    {
        void OnClickReturnButton();
        void OnClickHelpButton();

        bool IsNavigationVisible();
        bool IsHelpButtonVisible();
        bool IsReturnButtonVisible();
    }
}
