/*
 * Shows the correct or incorrect result, then reveals a next button and raises IsFinish once it is
 * tapped. A correct answer saves the clear and opens the next stage before the visuals play. An
 * incorrect answer may wait on an ad or a movie before the next button appears. Callers poll
 * IsFinish, which Begin resets to false.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameResultViewControlller : MonoBehaviour
{
    [SerializeField] private Image m_correctImage;

    [SerializeField] private Image m_incorrectImage;

    [SerializeField] private Button m_nextButton;

    public bool IsFinish { get; private set; }

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Begin(bool correct)
    {
        InGameUtil.Log("InGameResultViewControlller Begin() S");
        gameObject.SetActive(true);
        m_correctImage.gameObject.SetActive(false);
        m_incorrectImage.gameObject.SetActive(false);
        m_nextButton.gameObject.SetActive(false);
        IsFinish = false;
        if (correct == true)
        {
            StartCoroutine(DoCorrect());
        }
        else
        {
            StartCoroutine(DoInCorrect());
        }
        InGameUtil.Log("InGameResultViewControlller Begin() E");
    }

    private System.Collections.IEnumerator DoCorrect()
    {
        m_incorrectImage.gameObject.SetActive(false);
        // Progress is saved first, so the clear is recorded even if the player never taps next.
        InGameSave.StageClear(InGameSceneController.Instance.PackNo, InGameSceneController.Instance.QuestionNo);
        InGameSceneController.Instance.Ads.Show(AdsController.eType.CORRECT, null);
        SoundUtil.PlaySe(SE.se_yes_01, 0.0f);
        SoundUtil.PlaySe(SE.se_yes_02, 0.5f);
        yield return new WaitForSeconds(0.2f);
        m_correctImage.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        m_nextButton.gameObject.SetActive(true);
        m_nextButton.gameObject.GetComponent<BounceAnime>().Anim();
    }

    private System.Collections.IEnumerator DoInCorrect()
    {
        SoundUtil.PlaySe(SE.se_no_01, 0.0f);
        SoundUtil.PlaySe(SE.se_no_02, 0.5f);
        m_correctImage.gameObject.SetActive(false);
        m_incorrectImage.gameObject.SetActive(true);
        if (InGameSceneController.Instance.Ads.IsAvalable == true)
        {
            yield return new WaitForSeconds(1.0f);
            var close = false;
            var rand = UnityEngine.Random.Range(0, 100);
            // Range(0, 100) gives 0 to 99, so rand <= 30 covers 31 of 100 values, about 31%, and
            // needs a prepared movie as well.
            if (rand <= 30 && InGameSceneController.Instance.Ads.IsMoviePrepeared() == true)
            {
                yield return InGameUtil.DoPlayMovie(() =>
                {
                    close = true;
                });
                // Waits for the movie's completion callback, then adds a 0.3s pause.
                yield return new WaitUntil(() => { return close; });
                yield return new WaitForSeconds(0.3f);
            }
            else
            {
                InGameSceneController.Instance.Ads.Show(AdsController.eType.ADS, () =>
                {
                    close = true;
                });
            }
            // In the ad branch this blocks until the ad's close callback runs, which keeps the
            // next button hidden until then.
            yield return new WaitUntil(() => { return close; });
            InGameSceneController.Instance.Ads.Show(AdsController.eType.INCORRECT, null);
        }
        yield return new WaitForSeconds(1.0f);
        m_nextButton.gameObject.SetActive(true);
        m_nextButton.gameObject.GetComponent<BounceAnime>().Anim();
    }

    public void End()
    {
        gameObject.SetActive(false);
    }

    public void OnNextButton()
    {
        StartCoroutine(DoOnNextButton());
    }

    private System.Collections.IEnumerator DoOnNextButton()
    {
        SoundUtil.PlaySe(SE.se_01, 0.0f);
        yield return new WaitForSeconds(0.5f);
        // Set only after the sound and a 0.5s delay; this is the signal callers wait for.
        IsFinish = true;
    }
}
