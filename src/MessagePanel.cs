/*
 * Shows one or more messages in a modal panel, with localized button labels chosen by MessageType,
 * and moves one page forward on each okay press. Every Show overload ends in the list version,
 * which copies the messages, sets the buttons and the first page, then opens the panel. The
 * completion action runs only on the okay press after the last page; cancel and any other close
 * drop it through OnClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

using I2.Loc;
public class MessagePanel : Panel 
{
	public enum MessageType {OK, Okay, Cancel, OkayCancel, YesNo, Yes, No, Spinner}

	[Header("Message Panel")]
	[SerializeField] private TextMeshProUGUI messageText;

	private MessageType messageType;

	[SerializeField] private TextMeshProUGUI okayButtonText;
	[SerializeField] private TextMeshProUGUI cancelButtonText;

	[SerializeField] private GameObject okayButton;
	[SerializeField] private GameObject cancelButton;
    [SerializeField] private GameObject loadingSpinner;
	
	/// <summary>
	/// Page currently shown. It is reset to 0 on each Show and after the last page.
	/// </summary>
	int index = 0;
	private Action onCloseAction;
	private List<string> messages = new List<string>();

	public void Show(string message, Action onComplete = null, MessageType messageType = MessageType.OK)
	{
		List<string> newList = new List<string>();
		newList.Add(message);
		
		Show(newList, onComplete, messageType);
	}

	public void Show(List<string> messages, Action onComplete = null, MessageType messageType = MessageType.OK)
	{
		index = 0;
		this.messageType = messageType;
		SetButtons(this.messageType);

		this.messages.Clear();
		
		// The list is copied so later changes to the caller's list leave the pages unchanged. At
		// least one message is needed, because page 0 is read immediately.
		this.messages = new List<string>(messages);
		SetMessageTerm(this.messages[index]);
		onCloseAction = onComplete;
		
		Show();
	}

	public void ShowTerm(string messageTerm, Action onComplete = null, MessageType messageType = MessageType.OK)
	{
		Show(ScriptLocalization.Get(messageTerm), onComplete, messageType);
	}

	public void ShowTerms(List<string> messageTerms, Action onComplete = null, MessageType messageType = MessageType.OK)
	{
		// Copied so that localizing in place leaves the caller's list unchanged.
		messageTerms = new List<string>(messageTerms);
		for(int i = 0; i < messageTerms.Count; i++)
		{
			messageTerms[i] = ScriptLocalization.Get(messageTerms[i]);
		}
		Show(messageTerms, onComplete, messageType);
	}

	public void SetMessageTerm(string message)
	{
		messageText.text = message;
	}
	
	private void SetButtons(MessageType messageType) 
	{
		switch (messageType) 
		{
		case MessageType.OK:
		case MessageType.Okay:
		case MessageType.Cancel:
		case MessageType.Yes:
		case MessageType.No:
			okayButtonText.text = GetButtonTerm(messageType);
			break;
		case MessageType.OkayCancel:
			okayButtonText.text = GetButtonTerm(MessageType.Okay);
			cancelButtonText.text = GetButtonTerm(MessageType.Cancel);
			break;
		case MessageType.YesNo:
			okayButtonText.text = GetButtonTerm(MessageType.Yes);
			cancelButtonText.text = GetButtonTerm(MessageType.No);
			break;
		// Spinner lands here, which blanks both labels.
		default:
			okayButtonText.text = string.Empty;
			cancelButtonText.text = string.Empty;
			break;
		}

		EnableSecondButton(messageType);
	}

	private string GetButtonTerm(MessageType messageType)
	{
		// The term key is the enum name under General, so Yes becomes General/Yes.
		return ScriptLocalization.Get("General/" + messageType);
	}
	
	private void EnableSecondButton(MessageType messageType) 
	{
		switch (messageType) 
		{
		case MessageType.OK:
		case MessageType.Okay:
		case MessageType.Cancel:
		case MessageType.Yes:
		case MessageType.No:
			okayButton.gameObject.SetActive(true);
			cancelButton.gameObject.SetActive(false);
            loadingSpinner.gameObject.SetActive(false);
            break;
		case MessageType.OkayCancel:
		case MessageType.YesNo:
			okayButton.gameObject.SetActive(true);
			cancelButton.gameObject.SetActive(true);
            loadingSpinner.gameObject.SetActive(false);
            break;
        case MessageType.Spinner:
            okayButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            loadingSpinner.gameObject.SetActive(true);
            break;
        default:
			okayButton.gameObject.SetActive(false);
			cancelButton.gameObject.SetActive(false);
            loadingSpinner.gameObject.SetActive(false);
            break;
		}
	}

	public void OkayButtonPressed()
	{
		index++;

		// With three pages, the first two presses show pages 2 and 3, and the third closes the
		// panel and runs the action.
		if (index >= messages.Count)
		{
			index = 0;
			messages.Clear();
			
			// Copied before Close because OnClose clears onCloseAction.
			Action action = onCloseAction;
			Close();

			if (action != null)
			{
				action();
			}
		}
		else
		{
			SetMessageTerm(messages[index]);
		}
	}

	public void CancelButtonPressed()
	{
		Close();
	}

	protected override void OnClose()
	{
		onCloseAction = null;
	}
}
