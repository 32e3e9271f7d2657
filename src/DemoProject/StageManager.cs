/*
 * Sets the static flags of RayCamera, Lighting, CameraShake and Proscenium for each stage phase.
 * InitializeStage clears the first three and turns shaking on. StartStage only stops the scene.
 * EndStage clears everything except shaking, including Proscenium.backtrack, which InitializeStage
 * leaves alone.
 */
namespace DemoProject
{
    /// <summary>
    /// 舞台管理：舞台开始与结束时的状态
    /// </summary>
    public class StageManager
    {
        /// <summary>
        /// 初始化舞台
        /// </summary>
        public void InitializeStage()
        {
            RayCamera.encompassmentBool = false;
            RayCamera.stopScene = false;
            Lighting.StageLightingBool = false;
            CameraShake.CameraShakeBool = true;
        }

        /// <summary>
        /// 舞台开始：场景停下，灯光可切换
        /// </summary>
        public void StartStage()
        {
            RayCamera.stopScene = true;
        }

        /// <summary>
        /// 舞台结束
        /// </summary>
        public void EndStage()
        {
            RayCamera.stopScene = false;
            RayCamera.encompassmentBool = false;
            Lighting.StageLightingBool = false;
            Proscenium.backtrack = false;
        }
    }
}
