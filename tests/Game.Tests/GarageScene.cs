/*
 * Builds the menu and garage scenes from bare GameObjects for the garage tests. Each builder makes
 * an inactive object and adds components through Add, which sets the named fields and then lets
 * Fill create every serialized engine part that is still empty. Only then is the object activated,
 * so components start already wired. Menu sets the game's static state and the two balances back
 * to known values before Core and MenuScene build the objects, and the tests call the other
 * builders after it. Get, Each, Text and Click reach private fields by dotted path, so tests can
 * read and drive the built UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ProfileServises;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>The garage scenes' objects, wired as the menu scene holds them.</summary>
    public partial class GarageTests
    {
        /// <summary>
        /// Fails with every logged exception joined into the message, so a failing test shows all
        /// stack traces and not just a count.
        /// </summary>
        void NoErrors() => Xunit.Assert.True(Exceptions.Count == 0, string.Join("\n\n", Exceptions));

        /// <summary>
        /// DeclaredOnly limits each lookup to one type's own fields, so Fill and Get walk BaseType
        /// themselves to reach inherited ones.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Components added to an inactive object don't run their enable code until the builder has
        /// set their fields and calls SetActive(true).
        /// </summary>
        static GameObject Inactive(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>Adds (or finds) T, sets the given fields, then fills every serialized engine part still
        /// empty (objects, UI parts, sprites, arrays of ten of them, serializable structs) with new ones.</summary>
        static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            // Looking for an existing T first lets a builder call Add again on an object that
            // already carries T, as ItemsShop does with ItemsShopController, without getting a
            // second copy.
            T c = go.GetComponent<T>();
            if (c == null) c = go.AddComponent<T>();
            foreach (var (field, value) in fields) c.Set(field, value);
            // Fill runs after the given fields, and Make keeps any value already set, so passed-in
            // values survive; empty parts inside them are still filled.
            Fill(c, go.transform);
            return c;
        }

        /// <summary>
        /// Walks the type chain up to MonoBehaviour, skipping static, readonly, [NonSerialized] and
        /// delegate fields and anything neither public nor [SerializeField], and stores Make's
        /// result back into each field. For a new class or struct instance, Make calls back here,
        /// so nested parts are parented under the same transform; the boxed instance is filled and
        /// then stored by the caller.
        /// </summary>
        static object Fill(object target, Transform parent)
        {
            for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (!f.IsStatic && !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(target, Make(f.FieldType, f.GetValue(target), f.Name, parent));
            return target;
        }

        /// <summary>
        /// A type counts as an engine type when it lives in the same assembly as GameObject; only
        /// those get new objects, while game-defined references stay as they are.
        /// </summary>
        static bool IsEngine(Type t) => t.Assembly == typeof(GameObject).Assembly;

        /// <summary>
        /// Decides whether elements of an array or list are worth building: concrete engine
        /// objects, Color, or serializable game classes and structs. Primitives, enums, arrays and
        /// core-library types such as string are left out.
        /// </summary>
        static bool Fillable(Type t) =>
            typeof(UnityEngine.Object).IsAssignableFrom(t) ? IsEngine(t) && !t.IsAbstract
            : t == typeof(Color) || (!t.IsPrimitive && !t.IsEnum && !t.IsArray && t.IsSerializable && !IsEngine(t) && t.Assembly != typeof(object).Assembly);

        static object Make(Type t, object v, string name, Transform parent)
        {
            // A value that is already set, such as one given to Add, is returned as it is.
            if (v is UnityEngine.Object o && o != null) return v;
            // A GameObject field gets a new child object named after the field.
            if (t == typeof(GameObject)) return Part(null, name, parent).gameObject;
            // Transforms and concrete engine components each get their own child part, built by
            // Part.
            if (t == typeof(Transform) || (typeof(Component).IsAssignableFrom(t) && IsEngine(t) && !t.IsAbstract)) return Part(t, name, parent);
            // Other engine assets, such as sprites or clips, are loaded from Resources under the
            // field's name; abstract or game-defined object types are returned unchanged, often as
            // null.
            if (typeof(UnityEngine.Object).IsAssignableFrom(t)) return IsEngine(t) && !t.IsAbstract ? Resources.Load(name, t) : v;
            if (t.IsArray)
            {
                var e = t.GetElementType();
                if (!Fillable(e)) return v;
                // A null array becomes ten slots whose names add the index, e.g. a Sprite[] field
                // named icons loads icons0 through icons9; an existing array keeps its length.
                var a = (Array)v ?? Array.CreateInstance(e, 10);
                for (int i = 0; i < a.Length; i++) a.SetValue(Make(e, a.GetValue(i), name + i, parent), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var e = t.GetGenericArguments()[0];
                if (!Fillable(e)) return v;
                // A null list is created empty, so unlike an array it keeps zero rows; only rows
                // already in a list get filled.
                var l = (IList)v ?? (IList)Activator.CreateInstance(t);
                for (int i = 0; i < l.Count; i++) l[i] = Make(e, l[i], name + i, parent);
                return l;
            }
            // Color is fillable only so that a null Color[] still gets its ten entries; a single
            // Color keeps its value. Non-public constructors are allowed for new instances.
            if (Fillable(t) && t != typeof(Color)) return Fill(v ?? Activator.CreateInstance(t, true), parent);
            return v;
        }

        /// <summary>A UI part carries a RectTransform, an Image, a Button and a Text, as the scene's widgets do.</summary>
        static Component Part(Type t, string name, Transform parent)
        {
            // The part is a child object named after the field, so a parent's wired objects can be
            // told apart by name.
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            // A bare GameObject or Transform field needs nothing but the transform.
            if (t == null || t == typeof(Transform)) return go.transform;
            // Every UI type or RectTransform gets the same four widgets. A field typed Image
            // therefore also has a Button and a Text beside it, which Click and Text rely on.
            if (t == typeof(RectTransform) || t.Namespace == "UnityEngine.UI")
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                go.AddComponent<Text>();
            }
            // Asks for an existing component first, so a UI part returns the widget added above
            // rather than a duplicate.
            return go.GetComponent(t) ?? go.AddComponent(t);
        }

        /// <summary>Reads a field by path ("Price.Price", "Items.2"), private and base-class fields included.</summary>
        static TF Get<TF>(object o, string path)
        {
            // Numeric segments index into a list or array, and other segments name a field
            // searched from the runtime type up. For example, "Viewer.ItemsGUI.1.Price.Price" goes
            // field, field, row 1, field, field. A misspelt name leaves f null and ends in a
            // NullReferenceException.
            foreach (var name in path.Split('.'))
            {
                if (int.TryParse(name, out int i)) { o = ((IList)o)[i]; continue; }
                FieldInfo f = null;
                for (var t = o.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(name, All);
                o = f.GetValue(o);
            }
            return (TF)o;
        }

        /// <summary>Sets one field of every row of a list or array field.</summary>
        static void Each(object o, string path, string field, Func<int, object> value)
        {
            // Rows may be structs, so e is a boxed copy: SetValue writes into the box and l[i] = e
            // writes it back. Without the write-back, a struct row would keep its old value. The
            // field must be declared on the row type itself.
            var l = Get<IList>(o, path);
            for (int i = 0; i < l.Count; i++)
            {
                var e = l[i];
                e.GetType().GetField(field, All).SetValue(e, value(i));
                l[i] = e;
            }
        }

        static string Text(object o, string path) => Get<Text>(o, path).text;

        /// <summary>
        /// Presses whatever Button sits on the object at the path; Part gives every UI part one.
        /// </summary>
        static void Click(object o, string path) => Get<Component>(o, path).GetComponent<Button>().onClick.Invoke();

        /// <summary>A fresh menu: the objects kept across scenes and the menu scene's own.</summary>
        static GlobalStats Menu(int gold = 0, int silver = 0)
        {
            // Static fields of the game's classes keep their values across tests, so the profile
            // data, shop selections, trial flags and game mode are set back here.
            ProfileServicesDataHandler.JSONData = new AMUtils.JSONObject();
            BotsShopData.PrevEquippedBotIdx = BotsShopData.PrevSelectedBotIdx = 0;
            PlayerCharacterSwitcher.TrialBattle = false;
            PlayerCharacterSwitcher.TrialBotId = 0;
            ItemsShopViewer.SelectedArmorGroup = ItemsShopViewer.SelectedWeaponGroup = 0;
            LoginToServer.GameMode = LoginToServer.GameModes.Online;
            ArmorShop.selectedItemId = WeaponsShop.selectedItemId = 0;
            // A fixed server date keeps date-dependent results the same on every run.
            AppTime.serverTime = new DateTime(2026, 6, 1);
            // The balances are stored before GlobalStats exists; the tests' later player.Gold and
            // player.Silver checks start from these values.
            PlayerPrefsHelper.SetInt("GoldMoney", gold);
            PlayerPrefsHelper.SetInt("SilverMoney", silver);

            // The kept-across-scenes objects are built before the menu's components activate.
            Core();
            return MenuScene();
        }

        static void Core()
        {
            var core = Inactive("core");
            // CustomLogin is set before activation, and debug logging is turned off.
            Add<ProfileServicesManager>(core, ("CustomLogin", true), ("LogDebug", false));
            var sound = Prefab("Prefabs/sound", typeof(AudioSource));
            var click = Resources.Load<AudioClip>("click");
            // A clip length of one second keeps a played click's source playing for that long in
            // stepped time. The older shop test waits 1.1 s before clicking so that Clicks counts
            // only the new one.
            click.length = 1f;
            Add<MySoundPlayer>(core, ("NewSound", sound), ("sounds", new List<AudioClip> { click }));
            core.SetActive(true);
        }

        static GlobalStats MenuScene()
        {
            var menu = Inactive("menu");
            var stats = Add<GlobalStats>(menu);
            Add<MainMenuController>(menu);
            menu.SetActive(true);
            return stats;
        }

        /// <summary>
        /// Counts sources playing the click clip, i.e. clicks played in the last second of stepped
        /// time.
        /// </summary>
        static int Clicks => UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying && s.clip.name == "click");

        /// <summary>The side menu with the test drive window, its trial panel and the sale offer.</summary>
        static TestDriveController TestDrive()
        {
            // The side menu is activated before the test drive window is built.
            var side = Inactive("sideMenu");
            Add<SideMenuController>(side);
            side.SetActive(true);
            var trial = Add<TrialBattle>(Inactive("trial"));
            var sale = Add<SaleBot>(Inactive("sale"));
            var go = Inactive("testDrive");
            // The trial panel and sale offer are wired into the controller while all three are
            // inactive; the panels are activated before the controller's own object.
            var c = Add<TestDriveController>(go, ("SaleBotController", sale), ("TrialController", trial));
            trial.gameObject.SetActive(true);
            sale.gameObject.SetActive(true);
            go.SetActive(true);
            return c;
        }

        /// <summary>The VIP garage window, the boost offer and the stats labels.</summary>
        static (VideoStatsUpgrade.RewardControllerForVideo garage, GameObject offer) VipGarage()
        {
            // The tutor is only a reference for the reward controller, so it is added bare and
            // never activated.
            var tutor = Inactive("menuTutor").AddComponent<MenuTutor>();
            var go = Inactive("vipGarage");
            var reward = Add<RewardAD>(go);
            var c = Add<VideoStatsUpgrade.RewardControllerForVideo>(go, ("MainMenuTutorial", tutor), ("RewardController", reward));
            Add<VipGarageController>(go);
            go.SetActive(true);
            var offer = Inactive("boostOffer");
            Add<VideoStatsUpgrade.ActivateObjectForRewardVideo>(offer);
            offer.SetActive(true);
            // One label per bonus kind, each with a Text and an Image badge child, is built so
            // tests can find the armour, weapon or health label by ThisBonusType.
            foreach (var type in new[] { "Armor", "Weapon", "Health" })
            {
                var label = Inactive(type + "Label");
                label.AddComponent<Text>();
                Part(typeof(Image), "badge", label.transform);
                Add<VideoStatsUpgrade.MainStatsWindowVisual>(label, ("ThisBonusType", type));
                label.SetActive(true);
            }
            return (c, offer);
        }

        static void Battle()
        {
            var go = Inactive("battle");
            Add<NGameMenu>(go);
            Add<GameMenuControl>(go);
            go.SetActive(true);
        }

        /// <summary>The older menu: windows, robot selector (first robots of the balance), health panel.</summary>
        static MenuController OldMenu(int bots = 3)
        {
            // Each robot model carries stats scaled down from the balance, e.g. a robot with Hp
            // 400, Weight 2000 and first-weapon Damage 40 gets Defence 0.4, Weight 2 and Weapon
            // 0.4.
            var go = Inactive("oldMenu");
            var models = BalanceJsonParser.RobotsStats.Take(bots).Select(r =>
            {
                var m = new GameObject(r.Name);
                m.AddComponent<ArmorStats>().Set("Defence", r.Hp / 1000f).Set("Weight", r.Weight / 1000f);
                m.AddComponent<WeaponStats>().Set("Weapon", r.Weapons[0].Damage / 100f);
                return m;
            }).ToArray();
            // Names come from the same first robots, so names and models line up by index.
            Add<BotSelector>(go, ("AllBots", models), ("Names", BalanceJsonParser.RobotsStats.Take(bots).Select(r => r.Name).ToArray()));
            Add<HealthMenu>(go);
            // The exchange window is built first and wired in, so tests can read its gold text
            // after a purchase runs short.
            var menu = Add<MenuController>(go, ("CurrencyExchanger", Exchange()));
            go.SetActive(true);
            return menu;
        }

        static CurrencyExchange Exchange()
        {
            var go = Inactive("exchange");
            var input = Part(typeof(InputField), "gold", go.transform);
            return Add<CurrencyExchange>(go, ("GoldText", input));
        }

        static T OldItemsShop<T>(NewInShop badge) where T : BaseItemsShop
        {
            var go = Inactive(typeof(T).Name);
            // Ten rows are requested for Items; after Fill has built their parts, Each names them
            // item0 through item9.
            var shop = Add<T>(go, ("Items", new object[10]), ("NewItemsCounter", badge));
            Each(shop, "Items", "ItemName", i => "item" + i);
            go.SetActive(true);
            return shop;
        }

        /// <summary>The oldest coin shop of one category, items named as in the remote config.</summary>
        static ItemsShop OldestShop(string type, params string[] names)
        {
            var go = Inactive(type + "ItemsShop");
            // Each variant gets its name and an Image part as its equipped marker; ItemType picks
            // the category ("Armor", "Bots").
            var shop = Add<ItemsShop>(go, ("ItemType", type), ("Items", names.Select(n => new ItemsShop.Variant
                { Name = n, EquipedImage = Part(typeof(Image), n, go.transform).gameObject }).ToList()));
            go.SetActive(true);
            return shop;
        }

        static BotsShop OldRobotShop(int rows)
        {
            var go = Inactive("BotsShop");
            var shop = Add<BotsShop>(go, ("Items", new object[rows]));
            // Rows are named after the balance robots in order, and league rows become league0,
            // league1 and so on.
            Each(shop, "Items", "Name", i => BalanceJsonParser.RobotsStats[i].Name);
            Each(shop, "AllLeauges", "LeaugeName", i => "league" + i);
            go.SetActive(true);
            return shop;
        }

        static NewInShop Badge()
        {
            var go = Inactive("newInShop");
            var badge = Add<NewInShop>(go);
            go.SetActive(true);
            return badge;
        }

        static ItemsShopController ItemsShop(enShopType type, CurrencyExchange exchange)
        {
            var go = Inactive(type + "Shop");
            // The controller is added bare before the data and viewer, then wired by the second
            // Add once they exist.
            go.AddComponent<ItemsShopController>();
            // ItemsAssets gives one empty slot per item for each robot sold in this kind of shop.
            var data = Add<ItemsShopData>(go, ("ShopType", type), ("ItemsAssets", ItemsAssets(type)));
            // The ScrollRect child exists before the viewer is added.
            Part(typeof(ScrollRect), "scroll", go.transform);
            var viewer = Add<ItemsShopViewer>(go, ("Data", data), ("CurrencyExchanger", exchange));
            // The item slots are the select buttons, and the buy button is the one the view paints.
            var c = Add<ItemsShopController>(go, ("Data", data), ("Viewer", viewer),
                ("SelectItemsButtons", Get<IList>(viewer, "ItemsGUI").Cast<object>().Select(i => Get<Component>(i, "ItemGUITransform").GetComponent<Button>()).ToArray()),
                ("BuyButton", Get<Image>(viewer, "BuyButtonImage").GetComponent<Button>()));
            go.SetActive(true);
            return c;
        }

        static ViewRobotStats StatsView()
        {
            var go = Inactive("stats");
            // A linear curve from 0 to 1 at speed 10 animates the bars; tests run 0.3 s after a
            // change before reading the animated values.
            var v = Add<ViewRobotStats>(go, ("Curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1))), ("AnimSpeed", 10f),
                ("GreenColor", Color.green), ("RedColor", Color.red));
            go.SetActive(true);
            return v;
        }

        static BotsShopController RobotShop(int rows, CurrencyExchange exchange)
        {
            var go = Inactive("botsShop");
            go.AddComponent<BotsShopController>();
            // One row per robot, named after the first rows balance robots.
            var data = Add<BotsShopData>(go, ("m_Items", BalanceJsonParser.RobotsStats.Take(rows)
                .Select(r => new BotsShopData.t_Item { Name = r.Name }).ToList()));
            var viewer = Add<BotsShopViewer>(go, ("Data", data), ("CurrencyExchanger", exchange));
            var c = Add<BotsShopController>(go, ("Data", data), ("Viewer", viewer));
            go.SetActive(true);
            return c;
        }

        /// <summary>The garage: badge, exchange window, armour and weapon shops, stats bars, robot shop (first four robots).</summary>
        static (BotsShopController bots, ItemsShopController armor, ItemsShopController weapons, ViewRobotStats stats, CurrencyExchange exchange) Garage()
        {
            // Badge and exchange come first because the shops are handed the exchange. Both item
            // shops share that one exchange window. The robot shop holds four robots, so its
            // labels read [n/4].
            Badge();
            var exchange = Exchange();
            var armor = ItemsShop(enShopType.Armor, exchange);
            var weapons = ItemsShop(enShopType.Weapon, exchange);
            var stats = StatsView();
            var bots = RobotShop(4, exchange);
            return (bots, armor, weapons, stats, exchange);
        }
    }
}
