/*
 * Resolves slash-separated paths to scene objects one segment at a time, optionally creating
 * missing segments, and computes rotations that turn only about the Y axis. The string overload
 * splits the path and passes the segments to the recursive overload. That overload searches from
 * the scene when no parent is given, and under the current parent otherwise. The quaternion
 * rotation helper wraps the Euler-angle helper, so both give the same heading.
 */
using UnityEngine;

namespace Com
{
    /// <summary>
    /// 供外部使用
    /// </summary>
    public class GameObjectHelper
    {

        /// <summary>
        /// 查找某个路径下的游戏物体
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static GameObject FindGameObject(GameObject root, string path, bool build)
        {
            // A null or empty path returns null before splitting, so the recursive overload is
            // never called with an empty segment array.
            if (path == null || path.Length == 0)
            {
                return null;
            }
            string[] subPath = path.Split('/');
            if (subPath == null || subPath.Length == 0)
            {
                return null;
            }
            return FindGameObject(root, subPath, 0, build);
        }

        public static GameObject FindGameObject(GameObject root, string[] subPath, int index, bool build)
        {
            GameObject gameObject = null;

            if (root == null)
            {
                // With no parent, the first segment is looked up by name across the scene rather
                // than under any transform.
                gameObject = GameObject.Find(subPath[index]);
            }
            else
            {
                // Each segment is passed to Transform.Find on its own, so the match is a child of
                // the current object.
                Transform childT = root.transform.Find(subPath[index]);

                if (childT != null)
                {
                    gameObject = childT.gameObject;
                }
                else
                {
                    gameObject = null;
                }
            }
            if (gameObject == null)
            {
                if (build)
                {
                    // When build is set, a missing segment is created with that name under the
                    // current parent, so the remaining segments are resolved or built beneath it.
                    gameObject = new GameObject(subPath[index]);
                    if (root != null)
                    {
                        gameObject.transform.SetParent(root.transform);
                    }
                    // Only a newly created first segment is marked DontDestroyOnLoad; a top-level
                    // object that already exists is left unchanged.
                    if (index == 0)
                    {
                        GameObject.DontDestroyOnLoad(gameObject);
                    }
                }
            }
            if (gameObject == null)
            {
                return null;
            }

            // For example, "UI/Root/Panel" has three segments; after index 2 resolves, index
            // becomes 3, equals the length, and that object is returned.
            index = index + 1;
            if (index == subPath.Length)
            {
                return gameObject;
            }
            else
            {
                return FindGameObject(gameObject, subPath, index, build);
            }
        }

        /// <summary>
        /// 计算游戏物体从from 朝向to，沿轴y方向的欧拉角
        /// 该方法将X,Z欧拉角置为0
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static Vector3 GetRotateAroundYAxisEulerAngle(Vector3 from, Vector3 to)
        {
            // Only the Y angle of the look rotation is kept, giving a heading in the horizontal
            // plane; from (0,0,0) to (1,5,1) yields (0,45,0).
            var lookRotation = Quaternion.LookRotation(to - from).eulerAngles;
            lookRotation.x = 0;
            lookRotation.z = 0;

            return lookRotation;
        }

        /// <summary>
        /// 计算游戏物体从from 朝向to，沿轴y方向的旋转
        /// 该方法将X,Z欧拉角置为0
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static Quaternion RotateAroundYAxis(Vector3 from, Vector3 to)
        {
            var eulerAngle = GetRotateAroundYAxisEulerAngle(from, to);
            return Quaternion.Euler(eulerAngle);
        }

        /// <summary>
        /// 是否两个四位数角度相等
        /// </summary>
        /// <param name="qA"></param>
        /// <param name="qB"></param>
        /// <param name="disEpsilon"></param>
        /// <returns></returns>
        public static bool AreTwoQuaternionsNearlyEqualTo(Quaternion qA, Quaternion qB, float disEpsilon = 5)
        {
            var eulerA = qA.eulerAngles;
            var eulerB = qB.eulerAngles;
            // Sums the absolute per-axis Euler differences in degrees; with the default 5,
            // differences of 2, 2 and 0 total 4 and count as equal.
            float disTo = Mathf.Abs(eulerA.x - eulerB.x);
            disTo += Mathf.Abs(eulerA.y - eulerB.y);
            disTo += Mathf.Abs(eulerA.z - eulerB.z);

            if (disTo <= disEpsilon)
            {
                return true;
            }
            return false;
        }

    }
}
