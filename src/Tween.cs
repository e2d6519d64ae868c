/*
 * Frame-driven coroutine interpolators that report each value through a callback instead of
 * returning it. The vector and float versions step linearly from st to ed using Time.deltaTime and
 * always end by reporting ed exactly. The sine version swings between min and max each frame until
 * its time limit, or forever when time is zero or less.
 */
using UnityEngine;
using System.Collections;
using System;

public class Tween
    {
        /// <summary>
        /// Vector3の補間
        /// </summary>
        /// <param name="st"></param>
        /// <param name="ed"></param>
        /// <param name="time"></param>
        /// <param name="Result"></param>
        /// <returns></returns>
        public IEnumerator TweenVector(Vector3 st, Vector3 ed, float time, Action<Vector3> Result)
        {
            // 特別処理
            if (time == 0f)
            {
                // A zero duration skips interpolation and reports only the end value.
                Result(ed);
                yield break;
            }

			Result(st);

            float t = 0.0f;
            
            while (true)
            {
                // Example with time 0.1 and 0.04 s frames: rates 0, 0.4 and 0.8 are reported, then
                // t reaches 0.12, the loop stops and ed is sent. st is reported twice on the first
                // frame.
                float rate = t / time;

                // 一旦判定無しで
                Vector3 now = Vector3.Lerp(st, ed, rate);

                Result(now);
                t += Time.deltaTime;

                yield return null;

                // The check follows the yield, so the last frame always gets exactly ed even if t
                // overshoots.
                if ( t >= time )
                {
                    t = time;

                    // ここが一度も出ないままおかしなことになっていた
                    Result(ed);

                    break;
                }
            }
        }

        /// <summary>
        /// 補間しながらalpha値を返します
        /// </summary>
        /// <param name="st"></param>
        /// <param name="ed"></param>
        /// <param name="time"></param>
        /// <param name="Result"></param>
        /// <returns></returns>
        public IEnumerator TweenAlpha(float st, float ed, float time, Action<float> Result)
        {
            // 特別処理
            if (time == 0f)
            {
                Result(ed);
                yield break;
            }

			Result(st);

            float t = 0.0f;

            while (true)
            {
                float rate = t / time;

                float now = Mathf.Lerp(st, ed, rate);
                Result(now);

                t += Time.deltaTime;

                yield return null;

                if (t >= time)
                {
                    t = time;
                    Result(ed);
                    break;
                }
            }
        }

        /// <summary>
        /// サインカーブで補間しながらalpha値を返します
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="speed"></param>
        /// <param name="time"></param>
        /// <param name="Result"></param>
        /// <returns></returns>
        public IEnumerator TweenSin(float min, float max, float speed, float time, Action<float> Result)
        {
            // 振幅
            float amp = max - min;

            // 角度
            float deg = 180f;

            // 経過時間
            float elapsed = 0f;

            while (true)
            {
                yield return null;

                // 角度を足す
                deg += speed;

                // deg is kept in 0..180, so the sine is never negative and v stays between min and
                // max. With speed 30, the first frame wraps 210 to 0 (v = min), then 30 gives min
                // + amp·0.5, 90 gives max, and 180 gives min again.
                if (deg > 180f)
                {
                    deg = 0f;
                }

                // Unity標準のSin関数はラジアンを引数にとる
                float rad = deg * Mathf.Deg2Rad;

                // 振幅 = 最大値 - 最小値
                // 振幅 * sin(x) + 最小値
                // でsin(x)を -1から1 → 最小値から最大値 まで反映する
                float v = min + amp * Mathf.Sin(rad);

                Result(v);

                // 間隔
                elapsed += Time.deltaTime;

                // speed is added once per frame and is not scaled by time, while elapsed counts
                // real seconds.
                if ( time > 0f && elapsed >= time )
                {
                    break;
                }
            }
        }
    }
