/*
 * Bit flags for the parts a message box shows, plus named presets built by OR-ing them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Com
{

    public enum MsgBoxUIStyle
    {
        /// <summary>
        /// NONE has no bit set, so HasFlag(NONE) is true for every value.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Each base flag holds one bit, so presets combine with | and a single flag is tested with
        /// &amp;.
        /// </summary>
        ShowTitle = 1 << 0,        // 1
        ShowContext = 1 << 1,      // 2
        ShowOneButton = 1 << 2,    // 4
        ShowTwoButton = 1 << 3,    // 8
        ShowCloseButton = 1 << 4,  // 16

        // 额外文字
        ShowExtraContext = 1 << 5,      // 32

        // 点击确认结果不关闭界面
        NotOKCloseSelf = 1 << (5 + 1),

        S_Title_Ok = ShowTitle | ShowOneButton,                                 // 5
        S_Title_YesNo = ShowTitle | ShowTwoButton,                              // 9
        S_Context_OK = ShowContext | ShowOneButton,                             // 6
        S_Context_YesNo = ShowContext | ShowTwoButton,                          // 10
        /// <summary>
        /// Adding the close button, 16, to S_Context_YesNo's 10 gives 26.
        /// </summary>
        S_Context_YesNoClose = ShowContext | ShowTwoButton | ShowCloseButton,   // 26
        /// <summary>
        /// NotOKCloseSelf is 1 &lt;&lt; 6 = 64, so 2 | 8 | 64 = 74.
        /// </summary>
        S_Context_YesNoNotCloseSelf = ShowContext | ShowTwoButton | NotOKCloseSelf, // 74
        S_Title_Context = ShowTitle | ShowContext,                              // 3

        // 额外文本
        S_ExtraContext_OK = ShowContext | ShowExtraContext | ShowOneButton, // 38
        S_ExtraContext_YesNo = ShowContext | ShowExtraContext | ShowTwoButton, // 42

        S_Title_Context_OK = ShowTitle | ShowContext | ShowOneButton,             // 7
        S_Title_Context_YesNo = ShowTitle | ShowContext | ShowTwoButton,          // 11
        /// <summary>
        /// Same as S_Title_Context_YesNo, 11, plus NotOKCloseSelf's 64.
        /// </summary>
        S_Title_Context_YesNoNotCloseSelf = ShowTitle | ShowContext | ShowTwoButton | NotOKCloseSelf, // 75

        // 带有额外文本
        S_Title_Context_Extra_YesNoClose = ShowTitle | ShowContext | ShowExtraContext | ShowTwoButton | ShowCloseButton,  // 59

        S_Title_Context_YesNoClose = ShowTitle | ShowContext | ShowTwoButton | ShowCloseButton,  // 27
        S_ExtraContext_Close = ShowContext | ShowExtraContext | ShowCloseButton,                  // 50


        /// <summary>
        /// Default takes the value 11, so Default == S_Title_Context_YesNo.
        /// </summary>
        Default = S_Title_Context_YesNo,
    }
}
