/*
 * Runs the network-setup screens: a sign-in check, a choice between system link and player match,
 * and then either creating a session or searching for one and joining it. Start builds five
 * widgets that share one UserInterfaceBridge, so their commands and sound requests reach Message.
 * Message and the Enter* methods switch which widget is shown and set uiStep. Update checks
 * sign-in each frame, lets the UI manager process input, and for the create, search and join steps
 * polls asyncResult until it can call the matching End* method. Each return of ExitTask first sets
 * isExit and queues the title task.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Net;

namespace SymphonyEngine
{
	public class TaskNetworkConnect : TaskBase
	{
		/// <summary>
		/// Message sets this to 0 when the player backs out. Update acts on 0 only in the Signin
		/// and Match steps, and resets it to -1 before leaving.
		/// </summary>
		private int uiCommand = -1;
		/// <summary>
		/// Message dispatches on this value, and Update polls the pending operation in the Session*
		/// steps. Only the Enter* methods assign it.
		/// </summary>
		private TaskNetworkConnectStep uiStep = TaskNetworkConnectStep.Match;
		private List<UserInterfaceBase> userinterfaceList = new List<UserInterfaceBase>();
		/// <summary>
		/// Chosen on the Match screen and passed to BeginCreate and BeginFind. EnterMatch resets it
		/// to SystemLink.
		/// </summary>
		private NetworkSessionType sessionType = NetworkSessionType.SystemLink;
		/// <summary>
		/// Once true, Update skips all sign-in, UI and step handling, so nothing else can change
		/// state after the next task has been queued.
		/// </summary>
		private bool isExit;
		public InputManager inputManager;
		public AudioManager audioManager;
		private GameCore gameCore;
		private UserInterfaceBridge uiBridge;
		private UserInterfaceText uiMessage;
		private UserInterfaceText uiHelp;
		private UserInterfaceList uiMatch;
		private UserInterfaceList uiConnect;
		private UserInterfaceList uiSession;
		/// <summary>
		/// Set by EndCreate or EndJoin just before the task exits to the title task.
		/// </summary>
		private NetworkSession networkSession;
		/// <summary>
		/// Result of EndFind. It is kept through SessionSelect so that the chosen list index can be
		/// looked up in SessionJoin. It is disposed on cancel, on an empty result, and when a join
		/// finishes or fails.
		/// </summary>
		private AvailableNetworkSessionCollection availableSessions;
		/// <summary>
		/// Handle of the pending BeginCreate, BeginFind or BeginJoin. Update polls IsCompleted each
		/// frame instead of using a callback. EnterSignin sets it to null.
		/// </summary>
		private IAsyncResult asyncResult;
		/// <summary>
		/// Text that the Enter* methods put into widgets. The three Match strings become list items
		/// 0, 1 and 2, and the two Connect strings become items 0 and 1; these indexes arrive as
		/// param2 in Message.
		/// </summary>
		private string stringStepSignin1 = "ＸｂｏｘＬＩＶＥに接続するにはサインインする必要があります";
		private string stringStepSignin2 = "Ａボタンでガイドを表示してサインインしてください";
		private string stringStepMatch1 = "システムリンク";
		private string stringStepMatch2 = "プレイヤーマッチ";
		private string stringStepMatch3 = "戻る";
		private string stringStepConnect1 = "セッションを作成する";
		private string stringStepConnect2 = "セッションを探す";
		private string stringStepSessionCreate1 = "セッションを作成しています";
		private string stringStepSessionCreateError1 = "セッションの作成に失敗しました";
		private string stringStepSessionSearch1 = "セッションを探しています";
		private string stringStepSessionSearchError1 = "セッションの検索に失敗しました";
		private string stringStepSessionJoin1 = "セッションに接続しています";
		private string stringStepSessionJoinError1 = "セッションの接続に失敗しました";
		public void Start(
			Microsoft.Xna.Framework.GraphicsDeviceManager graphics,
			Microsoft.Xna.Framework.Content.ContentManager content,
			Microsoft.Xna.Framework.Audio.SoundBank soundBank,
			GameCore gameCore)
		{
			this.gameCore = gameCore;
			isExit = false;
			inputManager = gameCore.inputManager;
			audioManager = gameCore.audioManager;
			// Input is initialized for gameCore.currentPlayerIndex, the same index that IsSignin
			// checks.
			inputManager.Initialize(gameCore.currentPlayerIndex);
			audioManager.Initialize();
			uiCommand = -1;
			uiStep = TaskNetworkConnectStep.Match;
			// Each widget gets uiBridge as its owner, so its Command and Sound messages are routed
			// to Message.
			uiBridge = new UserInterfaceBridge(Message);
			// Rectangles are centred on (640, 360). UserInterfaceList computes its visible rows as
			// (height - 40) / 36 when sized. These heights therefore give uiMatch 3 rows (148),
			// uiConnect 2 rows (112) and uiSession 8 rows (328).
			int centerX = 640;
			int centerY = 360;
			uiMessage = new UserInterfaceText();
			uiMessage.SetOwner(uiBridge);
			uiMessage.SetStatus(UserInterfaceStatus.None);
			uiMessage.SetRect(centerX - 500, centerY - 56, centerX + 500, centerY + 56);
			uiMessage.SetTextMode(UserInterfaceText.TextMode.FontDictionary);
			uiHelp = new UserInterfaceText();
			uiHelp.SetOwner(uiBridge);
			uiHelp.SetStatus(UserInterfaceStatus.None);
			uiHelp.SetRect(centerX - 400, centerY + 100 - 38, centerX + 400, centerY + 100 + 38);
			uiHelp.SetTextMode(UserInterfaceText.TextMode.FontDictionary);
			uiMatch = new UserInterfaceList();
			uiMatch.SetOwner(uiBridge);
			uiMatch.SetStatus(UserInterfaceStatus.None);
			uiMatch.SetRect(centerX - 200, centerY - 74, centerX + 200, centerY + 74);
			uiMatch.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
			uiConnect = new UserInterfaceList();
			uiConnect.SetOwner(uiBridge);
			uiConnect.SetStatus(UserInterfaceStatus.None);
			uiConnect.SetRect(centerX - 200, centerY - 56, centerX + 200, centerY + 56);
			uiConnect.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
			uiSession = new UserInterfaceList();
			uiSession.SetOwner(uiBridge);
			uiSession.SetStatus(UserInterfaceStatus.None);
			uiSession.SetRect(centerX - 200, centerY - 164, centerX + 200, centerY + 164);
			uiSession.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
			userinterfaceList.Add(uiMessage);
			userinterfaceList.Add(uiHelp);
			userinterfaceList.Add(uiMatch);
			userinterfaceList.Add(uiConnect);
			userinterfaceList.Add(uiSession);
			UserInterfaceManager.Active(userinterfaceList, uiMatch);
			sessionType = NetworkSessionType.SystemLink;
			// The first screen depends on whether the current player is signed in to LIVE.
			bool isSignin = IsSignin(gameCore);
			if (isSignin == false){
				EnterSignin();
			} else {
				EnterMatch();
			}
		}
		public void End(
			Microsoft.Xna.Framework.GraphicsDeviceManager graphics,
			Microsoft.Xna.Framework.Content.ContentManager content,
			Microsoft.Xna.Framework.Audio.SoundBank soundBank,
			GameCore gameCore)
		{
			audioManager.Stop(soundBank);
			userinterfaceList.Clear();
			System.GC.Collect ();
		}
		public TaskReturnVal Update(
			Microsoft.Xna.Framework.GameTime gameTime,
			Microsoft.Xna.Framework.GraphicsDeviceManager graphics,
			Microsoft.Xna.Framework.Content.ContentManager content,
			Microsoft.Xna.Framework.Audio.SoundBank soundBank,
			GameCore gameCore)
		{
			inputManager.Update();
			// While the system guide is open, for example after ShowSignIn, the task skips its
			// logic and the audio execution. Input is still updated first.
			if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible == true) {
				return TaskReturnVal.None;
			}
			bool isSignin = false;
			if (isExit == false) {
				isSignin = IsSignin (gameCore);
				// If sign-in is lost in any later step, including while an operation is pending,
				// the task returns to the Signin step. Because EnterSignin nulls asyncResult, the
				// pending handle is no longer polled.
				if (uiStep != TaskNetworkConnectStep.Signin && isSignin == false) {
					EnterSignin ();
				}
				// The UI update runs before the switch, so a uiCommand that Message set during
				// this call is handled in the same frame.
				UserInterfaceManager.Update (gameTime, graphics, content, soundBank, gameCore, inputManager, userinterfaceList);
				switch (uiStep) {
				case TaskNetworkConnectStep.Signin:
					// Sign-in is usually completed through the guide; once it succeeds, the task
					// moves on to the Match screen.
					if (isSignin == true) {
						EnterMatch ();
					}
					if (uiCommand == 0) {
						uiCommand = -1;
						isExit = true;
						gameCore.taskManager.SetNextTask (gameCore.taskTitle);
						return TaskReturnVal.ExitTask;
					}
					break;
				case TaskNetworkConnectStep.Match:
					if (uiCommand == 0) {
						uiCommand = -1;
						isExit = true;
						gameCore.taskManager.SetNextTask (gameCore.taskTitle);
						return TaskReturnVal.ExitTask;
					}
					break;
				case TaskNetworkConnectStep.SessionCreate:
					// EndCreate throws if creation failed. Any exception shows the create-error
					// screen, from which the player can return to Connect.
					if (asyncResult.IsCompleted == true) {
						try {
							networkSession = NetworkSession.EndCreate (asyncResult);
							isExit = true;
							gameCore.taskManager.SetNextTask (gameCore.taskTitle);
							return TaskReturnVal.ExitTask;
						} catch (Exception) {
							EnterSessionCreateError ();
						}
					}
					break;
				case TaskNetworkConnectStep.SessionSearch:
					if (asyncResult.IsCompleted == true) {
						try {
							// An empty result is turned into the search-error screen inside
							// EnterSessionSelect.
							availableSessions = NetworkSession.EndFind (asyncResult);
							EnterSessionSelect ();
						} catch (Exception) {
							EnterSessionSearchError ();
						}
					}
					break;
				case TaskNetworkConnectStep.SessionJoin:
					if (asyncResult.IsCompleted == true) {
						try {
							networkSession = NetworkSession.EndJoin (asyncResult);
							// The found-session collection is disposed once the join finishes,
							// whether it succeeded or failed. Only the joined session is kept.
							availableSessions.Dispose ();
							isExit = true;
							gameCore.taskManager.SetNextTask (gameCore.taskTitle);
							return TaskReturnVal.ExitTask;
						} catch (Exception) {
							availableSessions.Dispose ();
							EnterSessionJoinError ();
						}
					}
					break;
				}
			}
			// Plays the sounds that Message queued through RequestPlay during this frame's UI
			// update.
			audioManager.RequestExecute(soundBank);
			return TaskReturnVal.None;
		}
		public void Draw(
			Microsoft.Xna.Framework.GameTime gameTime,
			Microsoft.Xna.Framework.GraphicsDeviceManager graphics,
			Microsoft.Xna.Framework.Content.ContentManager content,
			Microsoft.Xna.Framework.Audio.SoundBank soundBank,
			GameCore gameCore)
		{
			UserInterfaceManager.Draw(gameTime, graphics, content, soundBank, gameCore, userinterfaceList);
			// During a task transition, a black overlay is drawn with alpha equal to the fade
			// parameter times 255. For example, 0.5 gives 127.5, which truncates to 127.
			if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None) {
				byte fade = (byte)(gameCore.taskManager.GetFadeParam() * 255.0f);
				gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Microsoft.Xna.Framework.Color(0, 0, 0, (int)fade));
			}
		}
		public void OnExiting()
		{
		}
		public void Message(
			UserInterfaceMessage message,
			UserInterfaceBase userinterface,
			int param1,
			int param2)
		{
			// Sound messages: Decide plays ok, Cancel plays cancel; a list's cursor Move also uses
			// the cancel sound.
			if (message == UserInterfaceMessage.Sound) {
				// UserInterfaceList sends param1 1 with UserInterfaceListResult codes. param1 0
				// carries UserInterfaceMoveResult codes.
				if (param1 == 0) {
					if (param2 == (int)UserInterfaceMoveResult.Decide) {
						audioManager.RequestPlay("se_system_ok");
					} else if (param2 == (int)UserInterfaceMoveResult.Cancel) {
						audioManager.RequestPlay("se_system_cancel");
					}
				} else if (param1 == 1) {
					if (param2 == (int)UserInterfaceListResult.Decide) {
						audioManager.RequestPlay("se_system_ok");
					} else if (param2 == (int)UserInterfaceListResult.Cancel) {
						audioManager.RequestPlay("se_system_cancel");
					} else if (param2 == (int)UserInterfaceListResult.Move) {
						audioManager.RequestPlay("se_system_cancel");
					}
				}
			} else {
				// Other messages are handled according to the current step. Only a Command from
				// the widget shown for that step is acted on: param1 0 confirms (param2 is the
				// item index) and 1 cancels.
				switch (uiStep) {
				case TaskNetworkConnectStep.Signin:
					if (message == UserInterfaceMessage.Command && userinterface == uiMessage) {
						if (param1 == 0) {
							// Opens the sign-in guide with one pane and without requiring online
							// profiles. Update stays paused while Guide.IsVisible.
							Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, false);
						} else if (param1 == 1) {
							uiCommand = 0;
						}
					}
					break;
				case TaskNetworkConnectStep.Match:
					if (message == UserInterfaceMessage.Command && userinterface == uiMatch) {
						if (param1 == 0) {
							// param2 is the chosen item: 0 selects SystemLink, 1 selects
							// PlayerMatch, and 2 is the back entry, which acts like cancel.
							if (param2 == 0) {
								sessionType = NetworkSessionType.SystemLink;
								EnterConnect();
							} else if (param2 == 1) {
								sessionType = NetworkSessionType.PlayerMatch;
								EnterConnect();
							} else if (param2 == 2) {
								uiCommand = 0;
							}
						} else if (param1 == 1) {
							uiCommand = 0;
						}
					}
					break;
				case TaskNetworkConnectStep.Connect:
					if (message == UserInterfaceMessage.Command && userinterface == uiConnect) {
						if (param1 == 0) {
							if (param2 == 0) {
								EnterSessionCreate();
							} else if (param2 == 1) {
								EnterSessionSearch();
							}
						} else if (param1 == 1) {
							EnterMatch();
						}
					}
					break;
				case TaskNetworkConnectStep.SessionCreateError:
					// Confirming any error screen returns to Connect and keeps the chosen
					// sessionType.
					if (message == UserInterfaceMessage.Command && userinterface == uiMessage && param1 == 0) {
						EnterConnect();
					}
					break;
				case TaskNetworkConnectStep.SessionSearchError:
					if (message == UserInterfaceMessage.Command && userinterface == uiMessage && param1 == 0) {
						EnterConnect();
					}
					break;
				case TaskNetworkConnectStep.SessionSelect:
					if (message == UserInterfaceMessage.Command && userinterface == uiSession) {
						if (param1 == 0) {
							// param2 is select + display. It matches the index in
							// availableSessions because EnterSessionSelect adds the items in
							// collection order.
							EnterSessionJoin(param2);
						} else if (param1 == 1) {
							availableSessions.Dispose();
							EnterConnect();
						}
					}
					break;
				case TaskNetworkConnectStep.SessionJoinError:
					if (message == UserInterfaceMessage.Command && userinterface == uiMessage && param1 == 0) {
						EnterConnect();
					}
					break;
				}
			}
		}
		/// <summary>
		/// Each Enter* method hides all widgets, refills and shows one, makes it active, and sets
		/// uiStep last. Here asyncResult is also cleared, so no stale operation is polled.
		/// </summary>
		private void EnterSignin()
		{
			UiSetStatus(UserInterfaceStatus.None);
			uiMessage.Clear();
			uiMessage.Put(stringStepSignin1);
			uiMessage.Put(stringStepSignin2);
			uiMessage.SetStatus(UserInterfaceStatus.Show);
			UserInterfaceManager.Active(userinterfaceList, uiMessage);
			asyncResult = null;
			uiStep = TaskNetworkConnectStep.Signin;
		}
		private void EnterMatch()
		{
			UiSetStatus(UserInterfaceStatus.None);
			uiMatch.Clear();
			uiMatch.Put(stringStepMatch1);
			uiMatch.Put(stringStepMatch2);
			uiMatch.Put(stringStepMatch3);
			uiMatch.SetStatus(UserInterfaceStatus.Show);
			UserInterfaceManager.Active(userinterfaceList, uiMatch);
			sessionType = NetworkSessionType.SystemLink;
			uiStep = TaskNetworkConnectStep.Match;
		}
		private void EnterConnect()
		{
			UiSetStatus(UserInterfaceStatus.None);
			uiConnect.Clear();
			uiConnect.Put(stringStepConnect1);
			uiConnect.Put(stringStepConnect2);
			uiConnect.SetStatus(UserInterfaceStatus.Show);
			UserInterfaceManager.Active(userinterfaceList, uiConnect);
			uiStep = TaskNetworkConnectStep.Connect;
		}
		/// <summary>
		/// Arguments are one local gamer and at most 16 gamers. If BeginCreate throws immediately,
		/// the error screen is shown and the progress message never appears.
		/// </summary>
		private void EnterSessionCreate()
		{
			try {
				asyncResult = NetworkSession.BeginCreate(sessionType, 1, 16, null, null);
			} catch (Exception) {
				EnterSessionCreateError();
				return;
			}
			UiSetStatus(UserInterfaceStatus.None);
			uiMessage.Clear();
			uiMessage.Put(stringStepSessionCreate1);
			uiMessage.SetStatus(UserInterfaceStatus.Show);
			UserInterfaceManager.Active(userinterfaceList, uiMessage);
			uiStep = TaskNetworkConnectStep.SessionCreate;
		}
		private void EnterSessionCreateError()
		{
			UiSetStatus(UserInterfaceStatus.None);
			uiMessage.Clear();
			uiMessage.Put(stringStepSessionCreateError1);
			uiMessage.SetStatus(UserInterfaceStatus.Show);
			UserInterfaceManager.Active(userinterfaceList, uiMessage);
			uiStep = TaskNetworkConnectStep.SessionCreateError;
		}
		private void EnterSessionSearch()
		{
			try {
				// Searches with one local gamer and no search properties. A synchronous failure
				// goes straight to the search-error screen.
				asyncResult = NetworkSession.BeginFind(sessionType, 1, null, null, null);
			} catch (Exception) {
				EnterSessionSearchError();
				return;
			}
			UiSetStatus(UserInterfaceStatus.None);
			uiMessage.Clear();
			uiMessage.Put(stringStepSessionSearch1);
			uiMessage.SetStatus(UserInterfaceStatus.Show);
			UserInterfaceManager.Active(userinterfaceList, uiMessage);
			uiStep = TaskNetworkConnectStep.SessionSearch;
		}
		private void EnterSessionSearchError()
		{
			UiSetStatus(UserInterfaceStatus.None);
			uiMessage.Clear();
			uiMessage.Put(stringStepSessionSearchError1);
			uiMessage.SetStatus(UserInterfaceStatus.Show);
			UserInterfaceManager.Active(userinterfaceList, uiMessage);
			uiStep = TaskNetworkConnectStep.SessionSearchError;
		}
		/// <summary>
		/// A search that finds nothing is treated as a search error. Each session is listed by its
		/// host gamertag in collection order.
		/// </summary>
		private void EnterSessionSelect()
		{
			if (availableSessions.Count == 0) {
				availableSessions.Dispose();
				EnterSessionSearchError();
				return;
			}
			UiSetStatus(UserInterfaceStatus.None);
			uiSession.Clear();
			foreach (AvailableNetworkSession session in availableSessions) {
				uiSession.Put(session.HostGamertag);
			}
			uiSession.SetStatus(UserInterfaceStatus.Show);
			UserInterfaceManager.Active(userinterfaceList, uiSession);
			uiStep = TaskNetworkConnectStep.SessionSelect;
		}
		/// <summary>
		/// An exception from either the index lookup or BeginJoin disposes the results and shows
		/// the join-error screen.
		/// </summary>
		private void EnterSessionJoin(int sessionIndex)
		{
			try {
				asyncResult = NetworkSession.BeginJoin(availableSessions[sessionIndex], null, null);
			} catch (Exception) {
				availableSessions.Dispose();
				EnterSessionJoinError();
				return;
			}
			UiSetStatus(UserInterfaceStatus.None);
			uiMessage.Clear();
			uiMessage.Put(stringStepSessionJoin1);
			uiMessage.SetStatus(UserInterfaceStatus.Show);
			UserInterfaceManager.Active(userinterfaceList, uiMessage);
			uiStep = TaskNetworkConnectStep.SessionJoin;
		}
		private void EnterSessionJoinError()
		{
			UiSetStatus(UserInterfaceStatus.None);
			uiMessage.Clear();
			uiMessage.Put(stringStepSessionJoinError1);
			uiMessage.SetStatus(UserInterfaceStatus.Show);
			UserInterfaceManager.Active(userinterfaceList, uiMessage);
			uiStep = TaskNetworkConnectStep.SessionJoinError;
		}
		/// <summary>
		/// Applies the same status to all five widgets, so that the Enter* methods can start from
		/// everything hidden.
		/// </summary>
		private void UiSetStatus(UserInterfaceStatus uiStatus)
		{
			uiHelp.SetStatus(uiStatus);
			uiMessage.SetStatus(uiStatus);
			uiMatch.SetStatus(uiStatus);
			uiConnect.SetStatus(uiStatus);
			uiSession.SetStatus(uiStatus);
		}
		/// <summary>
		/// Returns true only if a signed-in gamer has currentPlayerIndex and is signed in to LIVE.
		/// A local-only profile counts as not signed in.
		/// </summary>
		private bool IsSignin(GameCore gameCore)
		{
			foreach (Microsoft.Xna.Framework.GamerServices.SignedInGamer gamer in Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers) {
				if (gamer.PlayerIndex == gameCore.currentPlayerIndex && gamer.IsSignedInToLive == true) {
					return true;
				}
			}
			return false;
		}
	}
}
