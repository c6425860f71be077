/*
 * Shows the checkpoint overlay with the int index from the open message, then closes it on a
 * timer.
 */
using AlnoLor;
using AlnoLor.UI;
using UnityEngine;

namespace MainGame
{
    /// <summary>
    /// 遮罩界面
    /// </summary>
    public class UI_CheckpointMediator : UIMediator
    {
        private int _closeTimerID;
        public UI_CheckpointMediator()
        {
    
        }
        protected override void _OnBindUI()
        {
            _BindUI<UI_Checkpoint>();
        }
        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_Checkpoint", _OnOpenUI);
            _RegistMsg("CLOSE_UI_Checkpoint", _OnCloseUI);
        }

        protected override void _OnOpenUI(object o)
        {
            // The payload must be a boxed int; anything else throws InvalidCastException.
            _GetUI<UI_Checkpoint>().cacheIndex = (int)o;
            base._OnOpenUI(o);

            // Dropping the earlier timer first means reopening restarts the close delay of 4
            // instead of closing early.
            AlnoLor.LTTimeManager.instance.RemoveTimer(_closeTimerID);
            _closeTimerID = AlnoLor.LTTimeManager.instance.AddTimer(4, () =>
            {
                _CloseAllUI();
            }, 1);
        }

    }
}
