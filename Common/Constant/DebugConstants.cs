/*
 * Public static switches for painting curves, tick curves, K-lines, text, bitmap caching and
 * sample playback, all on except bitmap caching; none is readonly, so any code can flip them at
 * run time.
 */
namespace Common.Constant
{
    public class DebugConstants
    {
        public DebugConstants()
        {
        }

        public static bool EndPainFLag = true;

        // 曲线
        public static bool PainCurveFlag = true;

        // tick曲线
        public static bool PainCurveTrndFlag = true;

        // k线
        public static bool PainKFlag = true;

        //文本
        public static bool PainTextFlag = true;
        
        //位图技术
        public static bool PainBitmapCache = false;

        //采样回放
        public static bool SampleQuoteTie = true;
    }
}
