/*
 * Shows a quiz question in a panel and rewards a correct answer. GetQuestion fills the texts from
 * the first Question entry and binds each answer button to RightAnswer or WrongAnswer by comparing
 * the button's index with result. RightAnswer grants rewards, saves and closes the panel, while
 * WrongAnswer only shows a message and closes it.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Question
{

    public string question;

    public int fish;

    public int exp;

    public string[] answers;

    public int result;
}

[Serializable]
public class QuestionMenu : BasePanel
{

    public CustomButton[] answerBtn;

    public Question[] questions;

    public exSpriteFont questionText;

    public exSpriteFont[] answersText;

    public CustomButton questionBtn;

    public exSpriteFont textFish;

    public bool questionOn = false;

    private Database data;

    public virtual void Awake() {
          data = Database.Instance();
          am = AudioManager.Instance();
    }

    /// <summary>
    /// Returns false when questionOn is off or questions is empty; otherwise it uses entry 0.
    /// answersText and answerBtn need at least as many elements as that entry has answers.
    /// </summary>
    public virtual bool GetQuestion() {
          int idx = 0;
          bool shown;
          if (!questionOn) shown = false;
          else
          {
                int questionIndex = idx;
                if (questionIndex >= questions.Length) shown = false;
                else
                {
                      textFish.text = questions[idx].fish.ToString();
                      questionText.text = string.Empty;
                      questionText.text = questions[idx].question;
                      for (int i = 0; i < questions[idx].answers.Length; i++)
                      {
                            answersText[i].text = questions[idx].answers[i];
                            if (i == questions[idx].result) answerBtn[i].releaseFunc = new CallableAction(RightAnswer);
                            else answerBtn[i].releaseFunc = new CallableAction(WrongAnswer);
                      }
                      ShowMenu();
                      shown = true;
                }
          }
          return shown;
    }

    public virtual void WrongAnswer() {
          MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("WrongAnswer", "Questions"));
          HideMenu();
    }

    /// <summary>
    /// Pays out entry 0, passing its exp to AddCoins and its fish to AddFish. It then clears
    /// questionBtn's handler and saves before showing the message.
    /// </summary>
    public virtual void RightAnswer() {
          int idx = 0;
          data.player.AddCoins(questions[idx].exp);
          data.player.AddFish(questions[idx].fish);
          MenuSystem.Instance().infoMenu.UpdateText();
          am.PlaySFX(am.rankUp);
          questionBtn.releaseFunc = null;
          data.Save();
          MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("RightAnswer", "Questions"));
          HideMenu();
    }
}
