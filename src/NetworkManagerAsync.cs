/*
 * Keeps one TCP connection to a game server and moves packets between it and the game's packet
 * handlers. Outgoing packets are turned into JSON, compressed, encrypted and framed into
 * packetsSendQueue. Socket callbacks on other threads unframe, decrypt and decompress incoming
 * bytes and queue them as type and data strings. LateUpdate later turns those strings into packets
 * and runs each one's doJob on the main thread. The threads share flags such as screenInitString,
 * pingStart, process and connectAnswerString. A ping deadline, a reconnect counter and a mode gate
 * in reconnect decide when the connection is torn down and scheduled again.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using UnityEngine;
using JsonFx.Json;


/// <summary>
/// Update does its flag handling once every eleventh frame, while LateUpdate runs every frame.
/// Socket reads and writes are only started from processNetwork on the main thread.
/// </summary>
public class NetworkManagerAsync : MonoBehaviour
{
	/// <summary>
	/// Written as the first byte of every outgoing frame and as the last byte of the handshake
	/// header in sendHello.
	/// </summary>
	public static readonly byte BUILDID = 51;

	public const string LANG_ENG = "English";
	public const string LANG_RUS = "Russian";

	/// <summary>
	/// Applied to Localization.language in Start.
	/// </summary>
	public const string LANG = LANG_ENG;

	/// <summary>
	/// Server endpoints tried in turn; urlId indexes this array and changeUrl steps through it.
	/// </summary>
	private readonly ConnectUrl[] urls = new ConnectUrl[] { 
		ConnectUrl.URL
	};

	/// <summary>
	/// Separator between the alternating type and data parts of the string passed to addPackets.
	/// </summary>
	public static readonly Char DELIM = '|';
	public static readonly String DELIM_STR = "|";

	/// <summary>
	/// In milliseconds, so 20 s. Used for the ping reply deadline and for the socket send and
	/// receive timeouts once a connect succeeds.
	/// </summary>
	const int pingTimeoutStart = 20000;
	/// <summary>
	/// DateTime ticks are 100 ns, so 10000 ticks make one millisecond and 20000 ms become
	/// 200,000,000 ticks.
	/// </summary>
	const long pingTimeoutStartTicks = pingTimeoutStart*10000;
	const long pingTimeoutStepTicks = pingTimeoutStart * 10000;

	const bool DO_ENCRYPT = true;
	const bool DO_DECRYPT = true;
	const bool DO_ZIP = true;
	const bool DO_UNZIP = true;

	/// <summary>
	/// Size of the chunk requested by each BeginReceive. A longer arrival is read in several chunks
	/// into the same MemoryStream.
	/// </summary>
	const int READ_BUFFER_SIZE = 4096;

	/// <summary>
	/// States of the frame parser in receiveCallback. They persist in readMode between calls, so a
	/// frame split over two reads resumes where it stopped.
	/// </summary>
	const int READ_MODE_WAIT_FOR_PACKET_SIZE = 0;
	const int READ_MODE_WAIT_FOR_PACKET_DATA = 1;

	/// <summary>
	/// Number of automatic reconnects allowed before the reconnect box is shown. reconnectAgain and
	/// a successful connectCallback restore it.
	/// </summary>
	private static readonly int reconnectCounterStart = 2;


	/// <summary>
	/// Decides which reconnect requests are accepted; see the gate in reconnect. connect sets it to
	/// CONNECT while connecting and to PING once the wait for the connection succeeds.
	/// </summary>
	private ReconnectType RECONNECT_MODE = ReconnectType.CONNECT;

	private static Crypto crypto = new Crypto("CRYPTO_IV_PLACEHOLDER", "CRYPTO_SECRET_PLACEHOLDER");
	/// <summary>
	/// Moves to the next endpoint and wraps to the first after the last; with the single entry
	/// shown, urlId stays 0.
	/// </summary>
	private void changeUrl()
	{
		urlId++;
		if (urlId >= urls.Length)
		{
			urlId = 0;
		}
	}

	/// <summary>
	/// Holds the first instance created; later instances do not replace it.
	/// </summary>
	public static NetworkManagerAsync instance;

	// Use this for initialization
	void Awake()
	{
		// mainThread is captured here because Awake runs on Unity's main thread, and
		// stopCoroutines compares against it. Both this object and the UI root survive scene
		// loads.
		packetId = packetIdStart;
		mainThread = Thread.CurrentThread;
		if (instance == null)
		{
			instance = this;
		}
		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad(GameObject.Find("UI Root (2D)"));

	}

	/// <summary>
	/// Built in Start, so it is null until Start has run; OnApplicationPause checks for that before
	/// pinging.
	/// </summary>
	private PacketContext packetContext;
	void Start()
	{
		Localization.language = LANG;


		packetContext = new PacketContext(this, GetComponent<ScreenManager>());
	}

	private ScreenManager screenManager;

	/// <summary>
	/// Counts only the normal incoming queue; ping packets waiting in packetsQueuePing are not
	/// included.
	/// </summary>
	public int getQueryLength()
	{
		return packetsQueue.Count;
	}

	/// <summary>
	/// While true, processPacketsQuery stops draining normal packets and leaves them queued, but
	/// ping packets are still handled.
	/// </summary>
	private bool blockProcessing = false;
	private int urlId = 0;

	/// <summary>
	/// Both incoming queues are guarded by locking packetsQueue. Socket callbacks enqueue on
	/// another thread while LateUpdate drains them on the main thread.
	/// </summary>
	private Queue packetsQueue = new Queue();
	private Queue packetsQueuePing = new Queue();
	private int reconnectCounter = reconnectCounterStart;
	/// <summary>
	/// Holds ready-to-send byte frames. sendFromQueue empties it into one BeginSend.
	/// dropConnection, disconnect and reconnect replace or clear it, so frames built for an old
	/// socket are not sent on a new one.
	/// </summary>
	private Queue packetsSendQueue = new Queue();


	/// <summary>
	/// Frames left before LateUpdate calls connect; -1 or 0 means no connect is pending.
	/// connectShedule sets it to 5.
	/// </summary>
	private int updatesToConnect = -1;

	/// <summary>
	/// DateTime.MinValue means no ping is outstanding, and checkPing then does nothing.
	/// </summary>
	private DateTime pingSendTime = DateTime.MinValue;

	private DateTime sleepStartTime = DateTime.MinValue;
	/// <summary>
	/// Last round trip in milliseconds, shown by OnGUI. It is -1 until a matching ping reply
	/// arrives, and again after dropConnection.
	/// </summary>
	private long pingTime = -1;

	void Update()
	{
		// The body runs once every eleven frames. After the counter is set to 10, frames seeing 10
		// down to 1 return. The frame seeing 0 drops it to -1, runs the body and resets it.
		if (updateCounter-- > 0)
		{
			return;
		}
		updateCounter = 10;
		// connect and the socket callbacks write screenInitString; applying it here keeps
		// ScreenInit on the main thread.
		if (screenInitString != null)
		{
			ScreenInit.setState(screenInitString);
			screenInitString = null;
		}

		// Runs once, on the first Update that gets past the counter.
		if (revisionNotLoaded)
		{			
			revisionNotLoaded = false;
			RevisionManager.loadDiff(packetContext);
		}

		// Set by receiveCallback when the first byte of the first reply is nonzero. Id 2 is shown
		// as a server message and any other nonzero id as a build link. Either way the connection
		// is dropped. receiveCallback also set stopReconnect, so LateUpdate stops reconnecting.
		if (connectAnswerString != null)
		{
			Debug.Log("href: "+connectAnswerString+" "+connectAnswerId);
			if (connectAnswerId == 2)
			{
				PacketServerMessage psm = new PacketServerMessage();
				psm.message = connectAnswerString;
				psm.doJob(packetContext);
			}
			else
			{
				PacketBuildNew pKb = new PacketBuildNew();
				pKb.href = connectAnswerString;
				pKb.doJob(packetContext);
			}
			connectAnswerString = null;
			dropConnection();
		}
		// Set by simulEnter. Setting reconnectCounter to 0 turns off the socket check in
		// LateUpdate and makes any later reconnect request show the reconnect box instead of
		// connecting. The early return skips pinging and network work for this tick.
		if (showInitSim)
		{
			showInitSim = false;
			dropConnection();
			reconnectCounter = 0;
			new PacketRelogin().doJob(packetContext);
			packetContext.showLevel("Simul");
			return;
		}
		else if (showInit && !stopReconnect)
		{
			// Runs after connectShedule, and only while stopReconnect is clear. It closes fight
			// and message UI, clears the screens and returns to the Init level before the
			// scheduled connect.
			ScreenFight.Instance.destroyFightControl();
			ScreenMsgBox.Instance.hide(ScreenManager.Instance);
			ScreenParent.screenUnDark();
			showInit = false;
			new PacketRelogin().doJob(packetContext);
			ScreenManager.Instance.clear();
			packetContext.showLevel("Init");
		}

		// connect and setLastPing raise pingStart. The next ping goes out 3 s later, and the
		// IsInvoking check keeps at most one pending.
		if (pingStart)
		{
			pingStart = false;
			if (!IsInvoking("sendPingImmediate"))
			{
				Invoke("sendPingImmediate", 3);
			}
		}

		// process is set by connectCallback once the socket is connected, and cleared by reconnect
		// and disconnect.
		if (process)
		{
			processNetwork();
		}
	}

	/// <summary>
	/// connect resets this to 0, so the first ping after each connect carries id 1.
	/// </summary>
	private int pingPacketId=0;
	/// <summary>
	/// Sets the reply deadline 20 s ahead. processPacket pushes that deadline forward on every
	/// packet, so checkPing only fires if nothing at all is processed in time.
	/// </summary>
	public void sendPingImmediate()
	{
		pingPacketId++;				
		pingSendTime = DateTime.UtcNow;			
		pingTimeout = pingSendTime.Ticks + pingTimeoutStartTicks;		
		send(true, PacketType.PING, new PacketPing(pingPacketId));
	}

	/// <summary>
	/// Only a reply carrying the latest ping id counts. It records the round trip in milliseconds,
	/// so 1,500,000 ticks gives 150, and starts the next ping cycle. When the matching id is 5, the
	/// mode becomes ERROR. From then on, PACKET reconnect requests are ignored and PING or ERROR
	/// ones are accepted.
	/// </summary>
	public void setLastPing(int packetId)
	{
		if (packetId == pingPacketId)
		{
			pingTime = (DateTime.UtcNow.Ticks - pingSendTime.Ticks)/10000;
			pingStart = true;
			if (packetId == 5)
			{
				RECONNECT_MODE = ReconnectType.ERROR;
			}
		}
		else
		{
			Debug.Log("setLastPing packetId="+packetId+" -> "+pingPacketId);
		}
	}

	private long pingTimeout = pingTimeoutStartTicks;

	/// <summary>
	/// A ping sent at tick T sets the deadline to T + 200,000,000. If no packet is processed within
	/// 20 s, the next LateUpdate requests a PING reconnect. An accepted reconnect clears
	/// pingSendTime, which silences this check until the next ping.
	/// </summary>
	public void checkPing()
	{
		if (pingSendTime != DateTime.MinValue)
		{
			if (DateTime.UtcNow.Ticks > pingTimeout)
			{			
				Debug.Log("ping timeout = " + ((pingTimeout - pingSendTime.Ticks) / 10000));
				reconnect(false, ReconnectType.PING, null);
			}
		}
	}

	void OnGUI()
	{
		GUI.Label (new Rect (0, 0, 160, 40), "ping: " + pingTime);
	}

	void LateUpdate()
	{
		// While stopReconnect is set, none of the work below runs, including handling received
		// packets.
		if (stopReconnect)
		{
			return;
		}

		checkPing();
		if (showReconnect)
		{
			showReconnect = false;
			ScreenMsgBox.showReconnect();
		}

		// Counts down the delay set by connectShedule. When it reaches 0, connect runs here and
		// can block the frame for up to 5 s while it waits.
		if (updatesToConnect > 0)
		{
			updatesToConnect--;
			if (updatesToConnect == 0)
			{
				connect();
			}
		}

		processPacketsQuery();

		// Skipped once reconnectCounter is 0, as after simulEnter or after the automatic
		// reconnects are used up.
		if (reconnectCounter > 0)
		{		
			if (process && !SocketExtensions.IsConnected(socket))
			{            
				reconnect(false, ReconnectType.ERROR, socket);
			}
		}
	}

	/// <summary>
	/// May run on a socket callback thread through reconnect or disconnect. It only sets flags,
	/// which Update and LateUpdate act on, and marks packetContext as not working until the new
	/// connection.
	/// </summary>
	public void connectShedule()
	{
		showInit = true;
		Debug.Log("connectShedule");
		updatesToConnect = 5;
		packetContext.working = false;
	}

	/// <summary>
	/// The ping queue is checked before every dequeue, so a ping packet arriving mid-drain is
	/// handled next. The lock is held while each packet's doJob runs, so socket callbacks waiting
	/// to enqueue block until the drain ends. container keeps the last packet handled.
	/// </summary>
	public void processPacketsQuery()
	{
		container = null;
		lock(packetsQueue)
		{            
			while (packetsQueue.Count > 0 || packetsQueuePing.Count > 0)
			{
				if (packetsQueuePing.Count > 0)
				{
					container = packetsQueuePing.Dequeue() as PacketContainer;
					processPacket(container.type, container.packet);
				}
				else
				{
					if (blockProcessing)
					{
						break;
					}
					container = packetsQueue.Dequeue() as PacketContainer;
					processPacket(container.type, container.packet);
				}
			}
		}
	}

	/// <summary>
	/// Logging happens only when packetId is non-negative. It starts at packetIdStart, -1, so
	/// logging stays off unless packetId is raised elsewhere; packetId++ then numbers the logged
	/// packets. typeStr is a quoted enum name, which JsonReader reads as a JSON string.
	/// </summary>
	private void processPacket(String typeStr, String dataStr)
	{
		if (packetId >= 0)
		{
			Debug.Log("TTYpe type: " + (packetId++) + " " + typeStr);
			Debug.Log("TTYpe data: " + dataStr);
		}
		PacketType type = JsonReader.Deserialize<PacketType>(typeStr);

		// Any processed packet, not just a ping reply, pushes the ping deadline 20 s ahead.
		pingTimeout = DateTime.UtcNow.Ticks + pingTimeoutStartTicks;

		Packet packet = null;
		switch (type)
		{
			case PacketType.HELLO:
				packet = JsonReader.Deserialize<PacketHello>(dataStr);
				break;
			case PacketType.FIGHT_SCENE:
				packet = JsonReader.Deserialize<PacketFightScene>(dataStr);
				break;
			case PacketType.FIGHT_HERO_L:
				packet = JsonReader.Deserialize<PacketFightHeroL>(dataStr);
				break;
			case PacketType.FIGHT_HERO_R:
				packet = JsonReader.Deserialize<PacketFightHeroR>(dataStr);
				break;
			case PacketType.FIGHT_STATE:
				packet = JsonReader.Deserialize<PacketFightState>(dataStr);
				break;
			case PacketType.FIGHT_BLOW:
				packet = JsonReader.Deserialize<PacketFightBlow>(dataStr);
				break;
			case PacketType.FIGHT_POTS:
				packet = JsonReader.Deserialize<PacketFightPots>(dataStr);
				break;
			case PacketType.FIGHT_EFFECTS:
				packet = JsonReader.Deserialize<PacketFightEffects>(dataStr);
				break;
			case PacketType.FIGHT_FINISH:
				packet = JsonReader.Deserialize<PacketFightFinish>(dataStr);
				break;
			case PacketType.FIGHT_ACTION_POT_DRINK:
				packet = JsonReader.Deserialize<PacketFightActionPotDrink>(dataStr);
				break;
			case PacketType.LOCATION_SHOW:
				packet = JsonReader.Deserialize<PacketLocationShow>(dataStr);
				break;
			case PacketType.LOCATION_NAME:
				packet = JsonReader.Deserialize<PacketLocationName>(dataStr);
				break;
			case PacketType.LOCATION_TRANSACTION:
				// A malformed transaction packet is logged and dropped without reaching
				// executePacket. Deserialization errors in the other cases are not caught here and
				// leave processPacketsQuery.
				try
				{
					packet = JsonReader.Deserialize<PacketLocationTransaction>(dataStr);
				}
				catch (JsonDeserializationException)
				{
					Debug.Log("EEEXCEPTION: " + dataStr);
					return;
				}
				break;
			case PacketType.STATUSBAR:
				packet = JsonReader.Deserialize<PacketStatusBar>(dataStr);
				break;
			case PacketType.INITOK:
				packet = JsonReader.Deserialize<PacketInitOk>(dataStr);
				break;
			case PacketType.HUNTER_MONSTER_LIST:
				packet = JsonReader.Deserialize<PacketHunterMonsterList>(dataStr);
				break;
			case PacketType.FIGHT_RESULT:
				packet = JsonReader.Deserialize<PacketFightResult>(dataStr);
				break;
			case PacketType.CHARACTER_STATE:
				packet = JsonReader.Deserialize<PacketCharacterState>(dataStr);
				break;
			case PacketType.CHARACTER_INFO:
				packet = JsonReader.Deserialize<PacketCharacterInfo>(dataStr);
				break;
			case PacketType.GIFTS:
				packet = JsonReader.Deserialize<PacketGifts>(dataStr);
				break;
			case PacketType.SHOP:
				packet = JsonReader.Deserialize<PacketShop>(dataStr);
				break;
			case PacketType.THING_TYPE:
				packet = JsonReader.Deserialize<PacketThingType>(dataStr);
				break;
			case PacketType.SHOP_CLEAR:
				packet = JsonReader.Deserialize<PacketShopClear>(dataStr);
				break;
			case PacketType.MSGBOX:
				packet = JsonReader.Deserialize<PacketMsgBox>(dataStr);
				break;
			case PacketType.UNLOCK:
				packet = JsonReader.Deserialize<PacketUnlock>(dataStr);
				break;

			case PacketType.CHAT_MESSAGE:
				packet = JsonReader.Deserialize<PacketChatMessage>(dataStr);
				break;

			case PacketType.MAIL_LIST:
				packet = JsonReader.Deserialize<PacketMailList>(dataStr);
				break;
			case PacketType.MAIL_THREAD:
				packet = JsonReader.Deserialize<PacketMailThread>(dataStr);
				break;
			case PacketType.MAIL_THREAD_OPEN:
				packet = JsonReader.Deserialize<PacketMailThreadOpen>(dataStr);
				break;
			case PacketType.MAIL_THREAD_ADD:
				packet = JsonReader.Deserialize<PacketMailThreadAdd>(dataStr);
				break;
			case PacketType.MAIL_SEND:
				packet = JsonReader.Deserialize<PacketMailSend>(dataStr);
				break;

			case PacketType.INIT_CONF:
				packet = JsonReader.Deserialize<PacketInitConf>(dataStr);
				break;

			case PacketType.CHARACTER_OTHER:
				packet = JsonReader.Deserialize<PacketCharacterOther>(dataStr);
				break;
			case PacketType.FIGHT_LIST:
				packet = JsonReader.Deserialize<PacketFightList>(dataStr);
				break;
			case PacketType.IGNORE_LIST:
				packet = JsonReader.Deserialize<PacketIgnoreList>(dataStr);
				break;
			case PacketType.CHAT_USERLIST:
				packet = JsonReader.Deserialize<PacketChatUserList>(dataStr);
				break;
			case PacketType.ONLINE_CONTACTS:
				packet = JsonReader.Deserialize<PacketOnlineContacts>(dataStr);
				break;
			case PacketType.PROFILE_CONF:
				packet = JsonReader.Deserialize<PacketProfileConf>(dataStr);
				break;
			case PacketType.QUEST:
				packet = JsonReader.Deserialize<PacketQuest>(dataStr);
				break;			
			case PacketType.FRIEND_ADD:
				packet = JsonReader.Deserialize<PacketFriendAdd>(dataStr);
				break;
			case PacketType.FRIEND_REMOVE:
				packet = JsonReader.Deserialize<PacketFriendRemove>(dataStr);
				break;
			case PacketType.FRIEND_INVITE_ADD:
				packet = JsonReader.Deserialize<PacketFriendInviteAdd>(dataStr);
				break;
			case PacketType.FRIEND_INVITE_REMOVE:
				packet = JsonReader.Deserialize<PacketFriendInviteRemove>(dataStr);
				break;
			case PacketType.DUELS_CANCEL_RESPONSE:
				packet = JsonReader.Deserialize<PacketDuelsCancelResponse>(dataStr);
				break;
			case PacketType.FIGHT_DETAILING:
				packet = JsonReader.Deserialize<PacketFightDetailing>(dataStr);
				break;
			case PacketType.SUPER_BLOWS_LIST:
				packet = JsonReader.Deserialize<PacketSuperBlowsList>(dataStr);
				break;				
			case PacketType.SUPER_BLOWS_ADD:
				packet = JsonReader.Deserialize<PacketSuperBlowsAdd>(dataStr);
				break;				

			case PacketType.MAIL_LIST_ITEM:
				packet = JsonReader.Deserialize<PacketMailItem>(dataStr);
				break;
			case PacketType.RATING_LIST:
				packet = JsonReader.Deserialize<PacketRatingList>(dataStr);
				break;				
			case PacketType.FIGHT_JOIN_ERROR:
				packet = JsonReader.Deserialize<PacketFightJoinError>(dataStr);
				break;
			case PacketType.ADD_EVENT:
				packet = JsonReader.Deserialize<PacketEvent>(dataStr);
				break;
			case PacketType.LOCATION_NOTIFY:
				packet = JsonReader.Deserialize<PacketLocationNotify>(dataStr);
				break;
			case PacketType.START_LOGIN_RESULT:
				packet = JsonReader.Deserialize<PacketStartLoginResult>(dataStr);
				break;
			case PacketType.START_NEW_REG_RESP:
				packet = JsonReader.Deserialize<PacketStartNewRegistrationResponse>(dataStr);
				break;
			case PacketType.RELOGIN:
				packet = JsonReader.Deserialize<PacketRelogin>(dataStr);
				break;
			case PacketType.FIGHT_KILLED:
				packet = JsonReader.Deserialize<PacketFightKilled>(dataStr);
				break;
			case PacketType.LOGIN:
				packet = JsonReader.Deserialize<PacketLogin>(dataStr);
				break;
			case PacketType.LOGIN_ERROR:
				packet = JsonReader.Deserialize<PacketLoginError>(dataStr);
				break;
			case PacketType.RECONNECT:
				packet = JsonReader.Deserialize<PacketReconnect>(dataStr);
				break;
			case PacketType.THING_ADD:
				packet = JsonReader.Deserialize<PacketThingAdd>(dataStr);
				break;
			case PacketType.THING_REMOVE:
				packet = JsonReader.Deserialize<PacketThingRemove>(dataStr);
				break;
			case PacketType.START_INIT:
				packet = JsonReader.Deserialize<PacketStartInit>(dataStr);
				break;			
			case PacketType.LOCATION_LOADED:
				
				packet = JsonReader.Deserialize<PacketLocationLoaded>(dataStr);
				break;			
			case PacketType.SHOP_THING_ADD:
			
					packet = JsonReader.Deserialize<PacketShopThingAdd>(dataStr);
				break;			
			case PacketType.SHOP_THING_REMOVE:
					packet = JsonReader.Deserialize<PacketShopThingRemove>(dataStr);
				break;			
			case PacketType.CHAT_IS_EMPTY:
				
					packet = JsonReader.Deserialize<PacketChatIsEmpty>(dataStr);
				break;			
			case PacketType.SHOP_THING_COUNTER:
				
					packet = JsonReader.Deserialize<PacketShopThingCounter>(dataStr);
				break;			
			case PacketType.NEWS_ITEM:
			packet = JsonReader.Deserialize<PacketNewsItem>(dataStr);
				break;			
			case PacketType.NEWS_LIST:
			packet = JsonReader.Deserialize<PacketNewsList>(dataStr);
				break;			
			case PacketType.COMPASS:
			packet = JsonReader.Deserialize<PacketCompass>(dataStr);
				break;			
			case PacketType.FIGHT_LEAVE_BUTTON:
			packet = JsonReader.Deserialize<PacketFightLeaveButton>(dataStr);
				break;			
			case PacketType.LOCATION_NOTIFY_REMOVE:
				packet = JsonReader.Deserialize<PacketLocationNotifyRemove>(dataStr);
				break;			
			case PacketType.WEAR_THING:
				packet = JsonReader.Deserialize<PacketWearThing>(dataStr);
				break;			
			case PacketType.HUNTER_BOT_ITEM:
				packet = JsonReader.Deserialize<PacketHunterBotItem>(dataStr);
				break;			
			case PacketType.HUNTER_BOT_ITEM_REMOVE:
				packet = JsonReader.Deserialize<PacketHunterBotItemRemove>(dataStr);
				break;
			case PacketType.REVISION:
				packet = JsonReader.Deserialize<PacketRevision>(dataStr);
				break;
			case PacketType.QUEST_STATE:
				packet = JsonReader.Deserialize<PacketQuestState>(dataStr);
				break;
			case PacketType.FIGHT_TIMER:
				packet = JsonReader.Deserialize<PacketFightTimer>(dataStr);
				break;
			case PacketType.LOGIN_LIST:
				packet = JsonReader.Deserialize<PacketLoginList>(dataStr);
				break;
			case PacketType.FIGHT_POT_UPDATE:
				packet = JsonReader.Deserialize<PacketFightPotUpdate>(dataStr);
				break;
			case PacketType.PING:
				packet = JsonReader.Deserialize<PacketPing>(dataStr);
				break;
			case PacketType.FIGHT_SBLOWS:
				packet = JsonReader.Deserialize<PacketFightSBlows>(dataStr);
				break;
			case PacketType.COMPASS_ALL:
				packet = JsonReader.Deserialize<PacketCompassAll>(dataStr);
				break;
			case PacketType.BANK_SMS_LIST:
				packet = JsonReader.Deserialize<PacketBankSmsPriceList>(dataStr);
				break;
			case PacketType.LOCATION_TRANSITIONS:
				packet = JsonReader.Deserialize<PacketLocationTransitions>(dataStr);
				break;
			case PacketType.MAIL_NEW_COUNT:
				packet = JsonReader.Deserialize<PacketMailNewCount>(dataStr);
				break;
			case PacketType.CONTACT_STATUS:
				packet = JsonReader.Deserialize<PacketContactStatus>(dataStr);
				break;
			case PacketType.BANK_QIWI_PRICE_LIST:
				packet = JsonReader.Deserialize<PacketBankQiwiPriceList>(dataStr);
				break;
			case PacketType.BANK_A1MC_PRICE_LIST:
				packet = JsonReader.Deserialize<PacketBankMCPriceList>(dataStr);
				break;
			case PacketType.BANK_WM_PRICE_LIST:
				packet = JsonReader.Deserialize<PacketBankWebMoneyPriceList>(dataStr);
				break;
			case PacketType.BANK_APPLE_PRICE_LIST:
				packet = JsonReader.Deserialize<PacketBankApplePriceList>(dataStr);
				break;
			case PacketType.LOCATION_ENTER:
				packet = JsonReader.Deserialize<PacketLocationEnter>(dataStr);
				break;
			case PacketType.TOP:
				packet = JsonReader.Deserialize<PacketTop>(dataStr);
				break;
			case PacketType.CLAN:
				packet = JsonReader.Deserialize<PacketClan>(dataStr);
				break;
			case PacketType.CLAN_DATA:
				packet = JsonReader.Deserialize<PacketClanData>(dataStr);
				break;
			case PacketType.CLAN_USER_LIST:
				packet = JsonReader.Deserialize<PacketClanUserList>(dataStr);
				break;
			case PacketType.TOTEM:
				packet = JsonReader.Deserialize<PacketClanTotem>(dataStr);
				break;
			case PacketType.CLAN_CREATE_RESULT:
				packet = JsonReader.Deserialize<PacketClanCreateResult>(dataStr);
				break;
			case PacketType.CLAN_FIGHTS:
				packet = JsonReader.Deserialize<PacketClanFights>(dataStr);
				break;
			case PacketType.FIGHT_LEAVE:
				packet = JsonReader.Deserialize<PacketFightLeave>(dataStr);
				break;
			case PacketType.CLAN_ROBBERY_CANCEL:
				packet = JsonReader.Deserialize<PacketClanRobberyCancel>(dataStr);
				break;
			case PacketType.CLAN_INFO:
				packet = JsonReader.Deserialize<PacketClanInfo>(dataStr);
				break;
			case PacketType.CLAN_CHANGE:
				packet = JsonReader.Deserialize<PacketClanChange>(dataStr);
				break;
			case PacketType.BANK_EXCHANGE_RATE:
				packet = JsonReader.Deserialize<PacketBankExchangeRate>(dataStr);
				break;
			case PacketType.LAND:
				packet = JsonReader.Deserialize<PacketLand>(dataStr);
				break;
			case PacketType.LAND_LIST:
				packet = JsonReader.Deserialize<PacketLandList>(dataStr);
				break;
			case PacketType.LAND_OWN:
				packet = JsonReader.Deserialize<PacketLandOwn>(dataStr);
				break;
			case PacketType.LAND_OWN_LIST:
				packet = JsonReader.Deserialize<PacketLandOwnList>(dataStr);
				break;
			case PacketType.BAN_LIST:
				packet = JsonReader.Deserialize<PacketBanList>(dataStr);
				break;
			case PacketType.BATCH:
				packet = JsonReader.Deserialize<PacketBatch>(dataStr);
				break;
			case PacketType.BONUS_DAILY:
				packet = JsonReader.Deserialize<PacketBonusDaily>(dataStr);
				break;
			case PacketType.TOURNAMENT_STATE:
				packet = JsonReader.Deserialize<PacketTournamentState>(dataStr);
				break;
			case PacketType.TOURNAMENT_REGISTER:
				packet = JsonReader.Deserialize<PacketTournamentRegister>(dataStr);
				break;
			case PacketType.EMAIL_PIN_STATE:
				packet = JsonReader.Deserialize<PacketEmailPinState>(dataStr);
				break;
			case PacketType.SIMUL_ENTER:
				packet = JsonReader.Deserialize<PacketSimulEnter>(dataStr);
				break;
			
			case PacketType.RESOURCES_LOADED:
				packet = JsonReader.Deserialize<PacketResourcesLoaded>(dataStr);
				break;
			case PacketType.BANK_GOOGLE_PLAY_PRICE_LIST:
				packet = JsonReader.Deserialize<PacketBankGooglePlayPriceList>(dataStr);
				break;
			case PacketType.BANK_GOOGLE_PLAY_PURCHASE:
				packet = JsonReader.Deserialize<PacketGooglePlayPurchase>(dataStr);
				break;
			default:
				// An unknown type leaves packet null, and executePacket then runs no job.
				Debug.LogWarning("case " + type + " is not found!");
				break;
		}

		executePacket(packet);
	}

	public void executePacket(Packet packetExec)
	{
		// While packetProcessingBlock is set, every packet except a PacketHello is ignored, and a
		// hello clears the block. A non-null packet goes first through RevisionManager.handleDiff,
		// then runs its doJob against the shared packetContext.
		if (packetExec is PacketHello)
		{
			packetProcessingBlock = false;
		}
		else
		{
			if (packetProcessingBlock)
			{
				Debug.Log("ignoring packet : " + packetExec.GetType());
				return;
			}
		}
		if (packetExec != null)
		{
			RevisionManager.handleDiff(packetExec);
			packetExec.doJob(packetContext);
		}
	}

	/// <summary>
	/// Payload length read from the current frame's header; it only has meaning while readMode
	/// waits for data.
	/// </summary>
	private int readPacketSize = 0;
	private int readMode = READ_MODE_WAIT_FOR_PACKET_SIZE;

	private bool packetProcessingBlock = false;

	/// <summary>
	/// Runs on the main thread from LateUpdate. It drops the old socket and resets the frame parser
	/// first. Otherwise leftover bytes or a half-read frame could be parsed as the start of the new
	/// stream. The 10 s timeouts apply only while connecting.
	/// </summary>
	private void connect()
	{
		RECONNECT_MODE = ReconnectType.CONNECT;
		dropConnection();
		readPacketSize = 0;
		readMode = READ_MODE_WAIT_FOR_PACKET_SIZE;
		Socket s = null;
		try
		{
			screenInitString = "Connecting...";
			Debug.Log("0 Connecting create: "+urls[urlId].ip+":"+urls[urlId].port);
			s = new Socket(AddressFamily.InterNetwork,
				SocketType.Stream, ProtocolType.Tcp);
			socket = s;
			s.SendTimeout = 10000;
			s.ReceiveTimeout = 10000;
			Debug.Log("1 Connecting begin: "+urls[urlId].ip+":"+urls[urlId].port);
			IAsyncResult result = s.BeginConnect(urls[urlId].ip, urls[urlId].port, new AsyncCallback(connectCallback), s);
			Debug.Log("2 Connecting wait: " + urls[urlId].ip + ":" + urls[urlId].port);
			screenInitString = "Wait_for_server_answer...";
			// Wait for the connection or timeout
			bool connectSuccess = result.AsyncWaitHandle.WaitOne(5000, true);
			// WaitOne blocks this thread for up to 5000 ms. On timeout the socket is closed, and
			// the method returns with RECONNECT_MODE still CONNECT and no ping started.
			if (!connectSuccess)
			{
				s.Close();
				Debug.Log("3 Connecting timeout: " + urls[urlId].ip + ":" + urls[urlId].port);
				return;
			}
			else
			{
				Debug.Log("3 Connecting ok: " + urls[urlId].ip + ":" + urls[urlId].port);

				// Once connected, both timeouts become 20000 ms, the same span as the ping
				// deadline.
				s.SendTimeout = pingTimeoutStart;
				s.ReceiveTimeout = pingTimeoutStart;
			}
		}
		catch (Exception)
		{
			// A synchronous failure requests a reconnect with newUrl true, which moves urlId to
			// the next endpoint.
			screenInitString = "Connecting_error";
			Debug.Log("4 Connecting exception: "+urls[urlId].ip+":"+urls[urlId].port);
			reconnect(true, ReconnectType.CONNECT, s);
			return;
		}
		Debug.Log("5 Connecting finish: " + urls[urlId].ip + ":" + urls[urlId].port);
		screenInitString = "Connection_established";
		// Ping ids restart at 1. pingStart makes Update schedule the first ping, and mode PING
		// lets ping timeouts and PACKET requests trigger a reconnect.
		pingPacketId = 0;
		pingStart = true;
		RECONNECT_MODE = ReconnectType.PING;
	}

	private void connectCallback(IAsyncResult asyncConnect)
	{
		// Runs on a thread-pool thread when the asynchronous connect ends. A failure reconnects
		// only if this socket is still the current one, so a callback for an abandoned socket does
		// nothing.
		Debug.Log("connectCallback pingStart");
		Socket s = asyncConnect.AsyncState as Socket;
		Debug.Log("connectCallback endConnect");
		try
		{
			s.EndConnect(asyncConnect);
			Debug.Log("connectCallback endConnectOk");
		}
		catch (Exception e)
		{
			Debug.LogError(e);
			Debug.Log("connectCallback endConnectException");
			if (s == socket)
			{
				reconnect(false, ReconnectType.CONNECT, s);
			}
            return;
		}
		if (!s.Connected)
		{
			pingStart = false;
			Debug.Log("Not connected. stopPing");
			return;
		}
		// On success the counter goes back to 2, and process lets Update start socket work.
		// packetFirst makes receiveCallback treat the next bytes as the server's first answer, and
		// sendHello queues the handshake frames.
		screenInitString = "Connection_established";
		reconnectCounter = reconnectCounterStart;
		Debug.Log("set process = true");
		process = true;
		packetFirst = true;
		// Puts packetId back to -1 if it was raised, which turns packet logging off again.
		if (packetId > packetIdStart)
		{
			packetId = packetIdStart;
		}
		sendHello();
		screenInitString = "Sending_data...";
	}
	

	private void receiveStartWithBuffer()
	{
		// socketInUse is set before BeginReceive so processNetwork starts nothing else meanwhile.
		// Bytes the last receiveCallback left unparsed are written first, so a frame split across
		// reads is rebuilt in order.
		socketInUse = true;
		MemoryStream ms = new MemoryStream();
		if (socketReadBuffer != null)
		{
			BinaryWriter jBinaryWriter = new BinaryWriter(ms);
			jBinaryWriter.Write(socketReadBuffer);
			socketReadBuffer = null;
		}

		StateObject state = new StateObject(READ_BUFFER_SIZE, socket, new StateObject.Action(receiveCallback), ms);
		socket.BeginReceive(state.bytes, 0, state.bytes.Length, 0,
			new AsyncCallback(readCallback), state);
	}

	private int readShort(byte[] buf, int start)
	{
		// Reads a big-endian unsigned 16-bit value: bytes 0x01, 0x2C give 256 + 44 = 300. Each
		// byte is promoted from an unsigned byte, so the range is 0 to 65535.
		return ((buf[start] << 8) | (buf[start + 1] & 0xFF));

	}

	private byte[] getSubArray(byte[] buf, int start, int len)
	{
		// Copies len bytes starting at start; Array.Copy throws if that range runs past the
		// buffer, and receiveCallback's catch then disconnects.
		byte[] res = new byte[len];
		Array.Copy(buf, start, res, 0, len);
		return res;
	}

	/// <summary>
	/// True until the first receive after a connect has been parsed.
	/// </summary>
	private bool packetFirst = true;

	private int connectAnswerId = -1;
	private String connectAnswerString = null;
	private String screenInitString = null;

	private void receiveCallback(StateObject so)
	{
		// Parses all bytes received so far as frames: a two-byte big-endian length, then that many
		// bytes of encrypted, compressed data. It runs on a socket thread through readCallback. So
		// it only enqueues strings and sets fields for the main thread. Any exception disconnects
		// and leaves reconnecting enabled.
		try
		{
			byte[] ar = so.ms.ToArray();
			int pos = 0;
			int size;
			byte[] data;
			String dataStr;
			String typeStr;
			bool workFlag = true;
			while (workFlag)
			{
				// The first byte after connecting is a status byte. Zero is consumed and frame
				// parsing follows in the same loop. Nonzero is followed by a two-byte length and
				// UTF-8 text, which is passed to Update and ends parsing. Empty input ends the
				// loop at the size check.
				if (packetFirst)
				{
					packetFirst = false;
					if (ar.Length > 0)
					{
						byte aB = ar[0];
						pos++;
						if (aB != 0)
						{
							size = readShort(ar, pos);
							pos += 2;
							data = getSubArray(ar, pos, size);
							String dataS = Encoding.UTF8.GetString(data);
							Debug.Log("href:"+dataS);
							workFlag = false;
							stopReconnect = true;
							connectAnswerId = aB;
							connectAnswerString = dataS;
						}
					}
				}
				else
				{
					if (readMode == READ_MODE_WAIT_FOR_PACKET_SIZE)
					{
						// The length is read only when at least one byte follows the two length
						// bytes; otherwise the bytes wait for the next read. With 3 bytes left at
						// pos 0, 0 + 2 < 3 holds and the length is read.
						if (pos + 2 < ar.Length)
						{
							readPacketSize = 0;
							readPacketSize = readShort(ar, pos);
							pos += 2;
							readMode = READ_MODE_WAIT_FOR_PACKET_DATA;
						}
						else
						{
							workFlag = false;
						}
					}

					else
					{
						// A frame is taken only when complete. Otherwise readMode stays on data
						// and the rest is kept, so the next call starts at the payload.
						if (pos + readPacketSize <= ar.Length)
						{
							size = readPacketSize;
							data = getSubArray(ar, pos, size);
							pos += size;
							// Reverses send's order: decrypt, then decompress, then split off the
							// two-byte packet code, leaving UTF-8 JSON.
							data = crypto.decrypt(data);
							data = Zip.decompress(data);
							int code = readShort(data, 0);
							data = getSubArray(data, 2, data.Length - 2);

							dataStr = System.Text.Encoding.UTF8.GetString(data);
							typeStr = "\"" + NetworkManagerAsync.codeToPacketType(code) + "\"";
							lock (packetsQueue)
							{
								// Frames with code 124 go to the ping queue, which
								// processPacketsQuery handles first, even while blockProcessing is
								// set.
								if (code == 124)
								{
									packetsQueuePing.Enqueue(new PacketContainer(typeStr, dataStr));
								}
								else
								{
									packetsQueue.Enqueue(new PacketContainer(typeStr, dataStr));
								}
							}
							readMode = READ_MODE_WAIT_FOR_PACKET_SIZE;
						}
						else
						{
							workFlag = false;
						}
					}
				}
			}

			// The unparsed tail is kept for receiveStartWithBuffer to prepend. When everything was
			// parsed, the buffer stays null, as receiveStartWithBuffer left it.
			if (pos < ar.Length)
			{
				socketReadBuffer = data = getSubArray(ar, pos, ar.Length - pos);
			}
		}
		catch (Exception exception)
		{
			Debug.LogError(exception.Message);
			disconnect(false);
		}
	}

	public void addPackets(String data)
	{

		// Parts alternate type and data: 5 parts make 2 pairs and the fifth is ignored. Type parts
		// must be JSON strings with their quotes, since JsonReader parses them, and data parts
		// must not contain the separator. Routing to the two queues matches receiveCallback.
		String[] parts = data.Split(DELIM);
		for (int i = 0; i < parts.Length / 2; i++)
		{
			
			String typeStr = parts[(i * 2)];
			String dataStr = parts[(i * 2) + 1];

			lock (packetsQueue)
			{
				if (PacketType.PING.Equals(JsonReader.Deserialize<PacketType>(typeStr)))
				{					
					packetsQueuePing.Enqueue(new PacketContainer(typeStr, dataStr));					
				}
				else
				{
					packetsQueue.Enqueue(new PacketContainer(typeStr, dataStr));
				}
			}
			
		}
	}

	/// <summary>
	/// Starts at -1; see processPacket for its role in logging.
	/// </summary>
	private int packetId = packetIdStart;

	private void readCallback(IAsyncResult asyncResult)
	{
		Socket s = null;
		try
		{
			// Runs on a socket thread. While more bytes are already available, it chains another
			// BeginReceive into the same state. Once none are, it calls the state's action,
			// receiveCallback, and only then clears socketInUse so processNetwork can start the
			// next operation.
			StateObject so = asyncResult.AsyncState as StateObject;
			s = so.socket;
			int read = s.EndReceive(asyncResult);
			if (read > 0)
			{
				so.ms.Write(so.bytes, 0, read);
			}

			if (s.Available > 0)
			{
				socketInUse = true;
				s.BeginReceive(so.bytes, 0, so.bytes.Length, 0, new AsyncCallback(readCallback), so);
			}
			else
			{
				if (so.action != null)
				{
					so.action(so);
				}
				socketInUse = false;
			}
		}
		catch (Exception excpt)
		{
			// A receive error clears stopReconnect and drops the socket before asking for an ERROR
			// reconnect. Because the socket field is then null, the stale-socket check in
			// reconnect is skipped.
			Debug.LogError(excpt);
			stopReconnect = false;
			dropConnection();
			reconnect(false, ReconnectType.ERROR, s);
		}
	}

	public void reconnect(bool newUrl, ReconnectType type, Socket socket)
	{
		// Called from the main thread and from socket callbacks. A request naming a socket other
		// than the current one is dropped only for type PACKET. After the counter check, the mode
		// gates the request. CONNECT accepts only CONNECT; PING accepts CONNECT, PING and PACKET;
		// ERROR accepts PING and ERROR.
		if (this.socket != null && socket != null)
		{
			if (this.socket != socket)
			{
				if (type == ReconnectType.PACKET)
				{
					return;
				}
			}
		}
		Debug.Log("reconnect: current=" + RECONNECT_MODE+ "; type=" + type);

		// With the counter at 2 and no successful connect in between, two accepted requests
		// schedule reconnects and bring it to 0. The third shows the reconnect box instead.
		// pingSendTime is cleared so checkPing stops firing.
		if (reconnectCounter < 1)
		{
			Debug.Log("showReconnect");
			showReconnect = true;
			screenInitString = string.Empty;
			pingSendTime = DateTime.MinValue;
			RECONNECT_MODE = ReconnectType.CONNECT;
			return;
		}

		if (RECONNECT_MODE == ReconnectType.CONNECT)
		{
			if (type != ReconnectType.CONNECT)
			{
				return;
			}
		}
		else if (RECONNECT_MODE == ReconnectType.PING)
		{
			if (type != ReconnectType.CONNECT
				&& type != ReconnectType.PING
				&& type != ReconnectType.PACKET
				)
			{
				return;
			}
		}
		else if (RECONNECT_MODE == ReconnectType.ERROR)
		{
			if (type != ReconnectType.PING
				&& type != ReconnectType.ERROR
				)
			{
				return;
			}
		}
		Debug.Log("reconnect start: newurl=" + newUrl+"; reconnectCounter="+reconnectCounter);
		// From here on, only CONNECT requests pass the gate until connect succeeds and sets PING.
		RECONNECT_MODE = ReconnectType.CONNECT;

		// A connect is already scheduled; only the mode change above takes effect.
		if (updatesToConnect > 0)
		{
			return;
		}

		if (newUrl)
		{
			changeUrl();
		}

		// Stops socket work and drops unsent frames and partial receive data. Unhandled normal
		// packets are cleared; the ping queue is left as is.
		process = false;

		socketInUse = false;
		pingSendTime = DateTime.MinValue;
		socketReadBuffer = null;
		packetsSendQueue = new Queue();

		reconnectCounter--;
		Debug.Log("reconnectCounter = " + reconnectCounter);

		Debug.Log("reconnect");
		lock (packetsQueue)
		{
			packetsQueue.Clear();
		}
		connectShedule();
	}

	public void reconnectAgain()
	{
		// Called after the reconnect box. It restores the counter to 2 and requests a CONNECT
		// reconnect. The CONNECT mode set when the box appeared accepts it.
		reconnectCounter = reconnectCounterStart;
		Debug.Log("reconnectCounter = " + reconnectCounter);
		reconnect(false, ReconnectType.CONNECT, null);
	}

	private void sendHello()
	{
		// A raw four-byte header ending in BUILDID, queued as is and not compressed or encrypted
		// as send does.
		byte[] dataToEnqueue = new byte[] { (byte)117, (byte)0x04, (byte)0x00, BUILDID };
		packetsSendQueue.Enqueue(dataToEnqueue);
		// Queues the device info frame, then a login for the saved default account or a plain
		// hello. This runs on the socket thread from connectCallback; the frames go out on the
		// next processNetwork.
		sendInitInfo();

		RevisionManager.startDiff();


		Account defaultAccount = AccountManager.getDefaultAccount();
		if (defaultAccount != null)
		{
			sendLogin(defaultAccount.Name, defaultAccount.Login, defaultAccount.Password, ScreenParent.getLocationId(), true);
		}
		else
		{
			send(true, PacketType.HELLO, new PacketHello("yep"));
		}
	}

	private void send(bool flush, PacketType type, Packet packet)
	{
		// Frame layout: BUILDID, a two-byte big-endian length, then the payload. The payload is
		// the packet type byte plus UTF-8 JSON, compressed and then encrypted. The frame is only
		// queued; nothing reaches the socket until processNetwork calls sendFromQueue.
		byte[] ar;
		MemoryStream stream = new MemoryStream();
		String data = JsonWriter.Serialize(packet);
		byte[] dataBuf = Encoding.UTF8.GetBytes(data);
		using (BinaryWriter jBinaryWriter = new BinaryWriter(stream))
		{
			jBinaryWriter.Write(BUILDID);
			MemoryStream stream2 = new MemoryStream();
			using (BinaryWriter jBinaryWriter2 = new BinaryWriter(stream2))
			{
				jBinaryWriter2.Write((byte)type);
				jBinaryWriter2.Write(dataBuf);
				jBinaryWriter2.Close();
			}
			stream2.Close();
			ar = stream2.ToArray();
			ar = Zip.copmress(ar);

			ar = crypto.encrypt(ar);
			// High byte first, matching readShort on the receiving side.
			jBinaryWriter.Write((byte)(ar.Length >> 8));
			jBinaryWriter.Write((byte)(ar.Length & 0xFF));
			jBinaryWriter.Write(ar);
			jBinaryWriter.Close();
		}
		
		stream.Close();
		ar = stream.ToArray();
		packetsSendQueue.Enqueue(ar);
	}

	private void processNetwork()
	{
		// Called from Update every eleventh frame while process is set. Receiving takes priority
		// over sending, and socketInUse keeps at most one socket operation in flight.
		if (socket == null)
		{
			return;
		}
		if (socketInUse)
		{
			return;
		}

		if (socket.Available > 0)
		{
			receiveStartWithBuffer();
		}
		else if (packetsSendQueue.Count > 0)
		{
			sendFromQueue();
		}
	}

	private void sendFromQueue()
	{
		// Concatenates all queued frames into one buffer and sends them with a single BeginSend.
		// socketInUse stays set until sendCallback completes; a synchronous failure requests an
		// ERROR reconnect.
		MemoryStream stream = new MemoryStream();
		using (BinaryWriter jBinaryWriter = new BinaryWriter(stream))
		{
			while (packetsSendQueue.Count > 0)
			{
				byte[] jBuffer = packetsSendQueue.Dequeue() as byte[];
				jBinaryWriter.Write(jBuffer);
			}
		}
		stream.Close();
		byte[] jBuffer2 = stream.ToArray();
		socketInUse = true;
		try
		{
			socket.BeginSend(jBuffer2, 0, jBuffer2.Length, 0, new AsyncCallback(sendCallback), socket);
		}
		catch (Exception)
		{
			reconnect(false, ReconnectType.ERROR, socket);
		}
	}

	private bool showInit = false;
	private bool showInitSim = false;
	private bool showReconnect = false;

	/// <summary>
	/// While true, LateUpdate does nothing and the Update showInit branch waits. receiveCallback
	/// sets it on a nonzero first byte, and disconnect sets it from its argument. readCallback
	/// clears it on a receive error.
	/// </summary>
	public bool stopReconnect = false;

	private void sendCallback(IAsyncResult asyncSend)
	{
		// On success socketInUse is released. A failed send calls disconnect(false), which
		// schedules a reconnect with stopReconnect cleared.
		try
		{
			Socket s = asyncSend.AsyncState as Socket;
			s.EndSend(asyncSend);
			socketInUse = false;
		}
		catch (Exception exception)
		{
			Debug.LogError(exception.Message);
			disconnect(false);
			return;
		}
	}

	private static byte[] stringToBytes(String str)
	{
		return System.Text.Encoding.UTF8.GetBytes(str);
	}

	private static String bytesToString(byte[] bytes)
	{
		return System.Text.Encoding.UTF8.GetString(bytes);
	}
	private static String bytesToString(byte[] bytes, int start, int end)
	{
		// The third argument goes to Encoding.GetString as a byte count, not an end index.
		return System.Text.Encoding.UTF8.GetString(bytes, start, end);
	}

	public void setBlockProcessing(bool val)
	{
		blockProcessing = val;
	}

	public void sendAction(int blowId)
	{
		send(true, PacketType.FIGHT_ACTION, new PacketFightAction(blowId));
	}

	public void sendActionPot(long thingId)
	{
		send(true, PacketType.FIGHT_ACTION_POT, new PacketFightActionPot(thingId));
	}

	public void sendActionShield(bool shield)
	{
		send(true, PacketType.FIGHT_ACTION_SHIELD, new PacketFightActionShield(shield));
	}


	public void sendAttackMonster(int locationId, long monsterId)
	{
		send(true, PacketType.ATTACK_MONSTER, new PacketAttackMonster(locationId, monsterId));
	}


	public void sendThingBuy(int locationId, int typeId, int count, bool wear)
	{
		send(true, PacketType.THING_BUY, new PacketThingBuy(locationId, typeId, count, wear));
	}



	public void sendThingSell(int locationId, long thingId)
	{
		send(true, PacketType.THING_SELL, new PacketThingSell(locationId, thingId));
	}

	public void sendMsgBoxAction(int msgBoxId, int buttonId)
	{
		send(true, PacketType.MSGBOX_ACTION, new PacketMsgBoxAction(msgBoxId, buttonId));
	}

	public void sendChatMessage(int chatId, String message)
	{
		send(true, PacketType.CHAT_MESSAGE, new PacketChatMessage(chatId, message));
	}

	private bool chatActive = false;

	public void sendChatStart(int chatId)
	{		
		// chatActive lets sendChatStop send only after a start. dropConnection clears it, so no
		// stop goes out on a new connection for a chat started on the old one.
		send(true, PacketType.CHAT_START, new PacketChatStart(chatId));
		chatActive = true;
	}

	public void sendChatStop()
	{
		if (chatActive)
		{
			send(true, PacketType.CHAT_STOP, new PacketChatStop());
			chatActive = false;
		}
	}

	public void sendMailThreadOpen(long id)
	{
		send(true, PacketType.MAIL_THREAD_OPEN, new PacketMailThreadOpen(id));
	}

	public void sendMail(long id, String text)
	{
		send(true, PacketType.MAIL_SEND, new PacketMailSend(id, text));
	}

	public void sendUserRequest(long userId)
	{
		send(true, PacketType.CHARACTER_OTHER_REQUEST, new PacketCharacterOtherRequest(userId));
	}

	public void sendIgnoreListAdd(long userId)
	{
		send(true, PacketType.IGNORE_LIST_ADD, new PacketIgnoreListAdd(userId));
	}

	public void sendIgnoreListRemove(long userId)
	{
		send(true, PacketType.IGNORE_LIST_REMOVE, new PacketIgnoreListRemove(userId));
	}

	public void sendProfileConf(int hunter, int invite, int message, int messagePush)
	{
		send(true, PacketType.PROFILE_CONF, new PacketProfileConf(hunter, invite, message, messagePush));
	}

	public void sendMailThreadClear(long mailThreadId)
	{
		send(true, PacketType.MAIL_THREAD_CLEAR, new PacketMailThreadClear(mailThreadId));
	}

	public void sendMailThreadRemove(long mailThreadId)
	{
		send(true, PacketType.MAIL_THREAD_REMOVE, new PacketMailThreadRemove(mailThreadId));
	}

	public void sendMailThreadRead(long mailThreadId)
	{
		send(true, PacketType.MAIL_THREAD_READ, new PacketMailThreadRead(mailThreadId));
	}

	public void sendChatUserList(int chatId)
	{
		send(true, PacketType.CHAT_USERLIST_REQUEST, new PacketChatUserListRequest(chatId));
	}

	public void sendDuelStart(bool open)
	{
		// open selects the public duel start, otherwise the private one.
		if (open)
		{
			send(true, PacketType.DUELS_START_PUBLIC, new PacketDuelsStartPublic());
		}
		else
		{
			send(true, PacketType.DUELS_START_PRIVATE, new PacketDuelsStartPrivate());
		}
	}

	public void sendDuelCancelRequest()
	{
		send(true, PacketType.DUELS_CANCEL_REQUEST, new PacketDuelsCancelRequest());
	}


	public void sendFightAppResume()
	{
		send(true, PacketType.FIGHT_APP_RESUME, new PacketFightAppResume());
	}

	public void sendQuestCheck(int locationId)
	{
		send(true, PacketType.QUEST_CHECK, new PacketQuestsCheck(locationId));
	}

	public void sendQuestAction(int questId, int buttonIndex, int locationId)
	{
		send(true, PacketType.QUEST_BUTTON_PRESS, new PacketQuestButtonPress(questId, buttonIndex, locationId));
	}

	public void sendFightDetailsRequest(long fightId, bool duel)
	{
		// duel true maps to DUELS and false to MOB.
		PacketFightDetailingRequest.Type type = duel ? PacketFightDetailingRequest.Type.DUELS : PacketFightDetailingRequest.Type.MOB;
		sendFightDetailsRequest(fightId, type);
	}

	public void sendFightDetailsRequest(long fightId, PacketFightDetailingRequest.Type type)
	{
		send(true, PacketType.FIGHT_DETAILING_REQUEST, new PacketFightDetailingRequest(fightId, type));
	}

	public void sendFightListRequest(bool duelsOnly)
	{
		send(true, PacketType.FIGHT_LIST_REQUEST, new PacketFightListRequest(duelsOnly));
	}

	public void sendFriendRequest(long userId)
	{
		send(true, PacketType.FRIEND_REQUEST, new PacketFriendRequest(userId));
	}

	public void sendFriendRemove(long userId)
	{
		send(true, PacketType.FRIEND_REMOVE, new PacketFriendRemove(userId));
	}

	public void sendFightJoin(long fightId)
	{
		send(true, PacketType.FIGHT_JOIN, new PacketFightJoin(fightId));
	}

	public void sendThingWeared(List<long> weared)
	{
		Debug.Log("sendThingWeared");
		send(true, PacketType.THINGS_WEARED, new PacketThingsWeared(weared));
	}

	public void sendStartData(String data)
	{
		send(true, PacketType.START_DATA, new PacketStartData(data));
	}

	public void sendStartNew(int characterId)
	{
		send(true, PacketType.START_NEW, new PacketStartNew(characterId));
	}

	public void sendStartNewReg(String name, String email)
	{
		send(true, PacketType.START_NEW_REG, new PacketStartNewRegistration(name, email));
	}

	public void sendThingRepair(long thingId, int repairCost, int durability)
	{
		send(true, PacketType.THING_REPAIR, new PacketThingRepair(thingId, repairCost, durability));
	}

	public void sendLocationEnter(int locationId)
	{
		send(true, PacketType.LOCATION_ENTER, new PacketLocationEnter(locationId));
	}

	public void sendLocationNotify(int locationId)
	{
		send(true, PacketType.LOCATION_NOTIFY, new PacketLocationNotify(locationId));
	}

	public void sendDelayedQuestCheck(float delaySeconds)
	{
		// Started by name so stopCoroutines can cancel it by the same name when the connection
		// drops.
		StartCoroutine("waitAndSendQuestCheck", delaySeconds);
	}
	public void sendFightResultOk()
	{
		send(true, PacketType.FIGHT_RESULT_OK, new PacketFightResultOk());
	}

	public void sendContactsRequest(int fromIndex, int count, bool filterOnline, bool filterFriends, bool filterNotRead)
	{
		send(true, PacketType.CONTACTS_REQUEST, new PacketContactsRequest(fromIndex, count, filterOnline, filterFriends, filterNotRead));
	}

	public void sendContactsRequest(int fromIndex, int count)
	{
		send(true, PacketType.CONTACTS_REQUEST, new PacketContactsRequest(fromIndex, count));
	}

	IEnumerator waitAndSendQuestCheck(float delaySeconds)
	{
		yield return new WaitForSeconds(delaySeconds);
		// The location id is read after the wait, so it is the location at send time, not at
		// scheduling time.
		sendQuestCheck(ScreenParent.getLocationId());
	}

	public void sendLogin(String name, String login, String passw, int locationId, bool init)
	{
		send(true, PacketType.LOGIN, new PacketLogin(name, login, passw, locationId, init));
	}

	public void sendFightLeave(int mode)
	{
		send(true, PacketType.FIGHT_LEAVE, new PacketFightLeave(mode));
	}

	public void startRevision(long revision)
	{
		send(true, PacketType.REVISION, new PacketRevision(revision));
	}

	public void SetFightComponentsToContext()
	{
		// Expects a GameObject named "Scene" carrying the fight components. The fight control from
		// ScreenFight is attached after the context is filled.
		GameObject testScene = GameObject.Find("Scene");

		FightGuiManager fightGuiManager = testScene.GetComponent<FightGuiManager>();
		packetContext.setFightComponents(
			testScene.GetComponent<FightHeroManager>(), testScene.GetComponent<FightStateManager>(),
			fightGuiManager, testScene.GetComponent<FightAmunitionManager>());

		fightGuiManager.setFightControl(ScreenFight.Instance.fightControl);
	}

	public PacketContext getPacketContext()
	{
		return packetContext;
	}

	public void sendReadNews()
	{
		send(true, PacketType.NEWS_READ, new PacketNewsRead());
	}

	public void sendInitInfo()
	{
		int screenWidth = ScreenUtils.screenWidth;
		int screenHeight = ScreenUtils.screenHeight;
		String platform = Application.platform.ToString();
		String userAgent = HardwareWrapper.Instance.getUserAgent();
		String locale = HardwareWrapper.Instance.getLocale();
		String uid = HardwareWrapper.Instance.getUniqueId();
		// In the Windows editor the id is a new GUID on every call, so each connect from the
		// editor reports a different id.
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			System.Guid guid = System.Guid.NewGuid();
			uid = guid.ToString();
		}
		String email = HardwareWrapper.Instance.getEmail();
		String pushToken = HardwareWrapper.Instance.getPushToken();
		String referrer = HardwareWrapper.Instance.getReferrer();

		String splitter = "; ";
		Debug.Log("InitInfo screen: " + screenWidth + "x" + screenHeight + splitter
			+ "platform: " + platform + splitter
			+ "user-agent: " + userAgent + splitter
			+ "locale: " + locale + splitter
			+ "uid:" + uid + splitter
			+ "email: " + email + splitter
			+ "pushToken: " + pushToken + splitter
			+ "referred: " + referrer);
		PacketInitInfo init = new PacketInitInfo()
		{
			screenWidth = screenWidth,
			screenHeight = screenHeight,
			platform = platform,
			userAgent = userAgent,
			locale = locale,
			uid = uid,
			email = email,
			pushToken = pushToken,
			referrer = referrer
		};
		send(true, PacketType.INIT_INFO, init);
	}

	public void sendQiwiPurchase(String phoneNumber, int priceId)
	{
		send(true, PacketType.BANK_QIWI_PURCHASE, new PacketBankQiwiPurchase(phoneNumber, priceId));
	}

	public void sendMCPurchase(String phoneNumber, int priceId)
	{
		send(true, PacketType.BANK_A1MC_PURCHASE, new PacketBankMCPurchase(phoneNumber, priceId));
	}

	public void sendWebMoneyPurchase(String purchaseNumber, int priceId)
	{
		send(true, PacketType.BANK_WM_PURCHASE, new PacketBankWebMoneyPurchase(purchaseNumber, priceId));
	}

    public void sendGooglePlayPurchase(long userId, long senderUserId, string packageName, string productId, String token, string merchantOrderNumber)
    {
        send(true, PacketType.BANK_GOOGLE_PLAY_PURCHASE, new PacketGooglePlayPurchase(userId, senderUserId, packageName, productId, token, merchantOrderNumber));
    }

	public void sendApplePurchase(String productId, String receipt)
	{
		send(true, PacketType.BANK_APPLE_PURCHASE, new PacketBankApplePurchase(productId, receipt));
	}

	public void sendVote(long userId, PacketVote.Vote vote)
	{
		send(true, PacketType.VOTE, new PacketVote(userId, vote));
	}

	public void sendTopRequest(int level, bool online, int first, int count, bool tournament)
	{
		send(true, PacketType.TOP_REQUEST, new PacketTopRequest(level, online, first, count, tournament));
	}

	public void sendClanLeave(bool cancel)
	{
		send(true, PacketType.CLAN_LEAVE, new PacketClanLeave(cancel));
	}

	public void sendClanInvite(long userId)
	{
		// Invite and cancel share CLAN_INVITE and differ only in the boolean flag.
		send(true, PacketType.CLAN_INVITE, new PacketClanInvite(userId, false));
	}

	public void sendClanInviteCancel(long userId)
	{
		send(true, PacketType.CLAN_INVITE, new PacketClanInvite(userId, true));
	}

	public void sendClanPursePay(int gold)
	{
		send(true, PacketType.CLAN_PURSE_PAY, new PacketClanPursePay(gold));
	}

	public void sendClanCreate(String name)
	{
		send(true, PacketType.CLAN_CREATE, new PacketClanCreate(name));
	}

	public void sendClanListRequest(bool own, int first, int count)
	{
		send(true, PacketType.CLAN_LIST_REQUEST, new PacketClanListRequest(own, first, count));
	}

	public void sendClanInfoRequest(int clanId)
	{
		send(true, PacketType.CLAN_INFO_REQUEST, new PacketClanInfoRequest(clanId));
	}

	public void sendClanFightsRequest()
	{
		send(true, PacketType.CLAN_FIGHTS_REQUEST, new PacketClanFightsRequest());
	}

	public void sendClanRobberyStart()
	{
		send(true, PacketType.CLAN_ROBBERY_START, new PacketClanRobberyStart());
	}

	public void sendClanRobberyCancel()
	{
		send(true, PacketType.CLAN_ROBBERY_CANCEL, new PacketClanRobberyCancel());
	}

	public void sendClanAssign(long userId, PacketClanAssign.AssignType assignType)
	{
		send(true, PacketType.CLAN_ASSIGN, new PacketClanAssign(userId, assignType));
	}

	public void sendClanTotemBuy()
	{
		send(true, PacketType.CLAN_TOTEM_BUY, new PacketClanTotemBuy());
	}

	public void sendChangePlata(int sum)
	{
		send(true, PacketType.BANK_PLAT_EXCHANGE, new PacketBankPlatExchange(sum));
	}

	public void sendAppState(PacketAppState.State state)
	{
		send(true, PacketType.APP_STATE, new PacketAppState(state));
	}

	public void sendLandRequest(int locationId)
	{
		send(true, PacketType.LAND_REQUEST, new PacketLandRequest(locationId));
	}

	public void sendLandAction(PacketLandAction.Type action)
	{
		send(true, PacketType.LAND_ACTION, new PacketLandAction(action));
	}

	public void sendTournamentStateRequest(int state)
	{
		send(true, PacketType.TOURNAMENT_STATE_REQUEST, new PacketTournamentStateRequest(state));
	}

	public void sendTournamentRegister(int tournamentId, bool register)
	{
		send(true, PacketType.TOURNAMENT_REGISTER, new PacketTournamentRegister(tournamentId, register));
	}

	public void sendTournamentHeroRequest()
	{
		// Same type as registration, with a parameterless PacketTournamentRegister.
		send(true, PacketType.TOURNAMENT_REGISTER, new PacketTournamentRegister());
	}

	public void sendBanGive(int chatId, long msgId, int banId)
	{
		send(true, PacketType.BAN_GIVE, new PacketBanGive(chatId, msgId, banId));
	}

	public void sendLoginList(String email, List<Account> accounts)
	{
		send(true, PacketType.LOGIN_LIST, new PacketLoginList(email, accounts));
	}

	public void sendEmailRequest(String email)
	{
		send(true, PacketType.EMAIL, new PacketEmail(email));
	}

	public void sendEmailPin(String pin)
	{
		send(true, PacketType.EMAIL_PIN, new PacketEmailPin(pin));
	}

	public void sendEmailPinReset()
	{
		send(true, PacketType.EMAIL_PIN_RESET, new PacketEmaiPinReset());
	}

	public void sendResourcesLoaded(int level)
	{
		send(true, PacketType.RESOURCES_LOADED, new PacketResourcesLoaded(level));
	}

	void OnApplicationPause(bool state) {
		// Unity calls this with true on pause and false on resume. Before the first pause,
		// sleepStartTime is MinValue and the sleep check is skipped.
		if (!state) {
			if (sleepStartTime != DateTime.MinValue) {
				// More than 600,000,000 ticks is 60 s asleep. The PACKET reconnect carries no
				// socket, so only the PING mode accepts it.
				if (DateTime.UtcNow.Ticks - sleepStartTime.Ticks > 600000000) {
					Debug.Log("drop connection by sleep timeout");
					this.reconnect(false, ReconnectType.PACKET, null);
					return;
				}
			}

			// Skips the ping if Start has not yet built packetContext; the RESUME packet is queued
			// either way.
			if (packetContext != null)
			{
				sendPingImmediate();
			}
			sendAppState(PacketAppState.State.RESUME);
		} else {
			// Records when the pause began for the 60 s check on resume.
			sleepStartTime = DateTime.UtcNow;
			sendAppState(PacketAppState.State.PAUSE);
		}
	}

	private void dropConnection()
	{
		// Shutdown errors are only logged before Close. The current socket is closed, and unsent
		// frames and partial receive data are discarded. Received packets stay queued and the
		// reconnect state is left unchanged.
		pingTime = -1;

		stopCoroutines();

		if (socket != null)
		{
			Debug.Log("drop connection do");
			try
			{
				socket.Shutdown(SocketShutdown.Both);
			}
			catch (Exception e)
			{
				Debug.Log(e);
			}
			socket.Close();
			socket = null;
		}

		socketInUse = false;
		socketReadBuffer = null;
		packetsSendQueue = new Queue();

		chatActive = false;
	}

	/// <summary>
	/// Cancels the delayed quest check from sendDelayedQuestCheck and the ping scheduled by Update.
	/// </summary>
	private void stopCoroutines()
	{
		// A socket callback's thread may not touch them: connect() stops them on the main thread.
		if (Thread.CurrentThread != mainThread)
		{
			return;
		}
		StopCoroutine("waitAndSendQuestCheck");
		if (IsInvoking("sendPingImmediate"))
		{
			CancelInvoke("sendPingImmediate");
		}
	}

	public void disconnect(bool sr)
	{
		// Unlike dropConnection and reconnect, this also clears both incoming queues, then
		// schedules a connect. sr is applied last. With true, the connect stays scheduled but
		// LateUpdate halts, so it never counts down; with false it runs after 5 frames.
		stopCoroutines();

		if (socket != null)
		{
			socket.Close();
			socket = null;
		}
		socketInUse = false;
		socketReadBuffer = null;
		if (packetsSendQueue != null)
		{
			packetsSendQueue.Clear();
		}
		lock (packetsQueue)
		{
			packetsQueue.Clear();
			packetsQueuePing.Clear();
		}
		process = false;
		connectShedule();
		stopReconnect = sr;
	}

	public static PacketType codeToPacketType(int code)
	{
		// Linear search over the PacketType values. A code that matches none yields HELLO, which
		// processPacket then handles as a hello.
		PacketType[] values = (PacketType[])System.Enum.GetValues(typeof(PacketType));
		foreach (PacketType t in values)
		{
			if (code == (int)t)
			{
				return t;
			}
		}
		return PacketType.HELLO;
	}


	/// <summary>
	/// Last packet taken from a queue by processPacketsQuery; reset to null at the start of each
	/// drain.
	/// </summary>
	private PacketContainer container;
	private bool process = false;


	/// <summary>
	/// Replaced on each connect. Callbacks compare their socket to it to tell stale callbacks from
	/// current ones.
	/// </summary>
	private Socket socket;
	private Thread mainThread;

	/// <summary>
	/// volatile because socket callbacks and the main thread both read and write it.
	/// </summary>
	private volatile bool socketInUse;
	/// <summary>
	/// Bytes left after the last parse, prepended to the next read.
	/// </summary>
	private byte[] socketReadBuffer = null;

	private int updateCounter = 0;
	private bool pingStart = false;

	/// <summary>
	/// Only raises a flag; the switch to the Simul level happens on the next Update tick, on the
	/// main thread.
	/// </summary>
	public void simulEnter()
	{
		showInitSim = true;
	}

	/// <summary>
	/// The value -1 keeps processPacket's logging off.
	/// </summary>
	private static readonly int packetIdStart = -1;

	/// <summary>
	/// Stays true until the first Update tick calls RevisionManager.loadDiff.
	/// </summary>
	private bool revisionNotLoaded = true;
}
