using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FenveFen
{
	/// <summary>
	/// Loads scenes behind a full-screen fade and applies the registered scene offers on the way.
	/// Kept across scenes; made on first use of Instance when no scene holds one.
	/// </summary>
	public class SceneLoader : MonoBehaviour
	{
		public enum TransitionMethod
		{
			Default
		}

		private static SceneLoader instance;

		public static SceneLoader Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<SceneLoader>();
					if (instance == null)
					{
						instance = new GameObject("SceneLoader").AddComponent<SceneLoader>();
					}
					instance.Init();
				}
				return instance;
			}
		}

		/// <summary>
		/// Seconds of each half of the fade (to black before the load, back after it).
		/// </summary>
		[SerializeField] private float fadeTime = 0.3f;

		private Image fadeImage;
		private List<SceneOffer> offers;
		// The fade to black that ends in the load; a switch waits for it only while it runs.
		private Tween switchTween;
		private float currentFadeTime;

		// Asked-for scene held back while an offer's scene is shown.
		private SceneOffer shownOffer;
		private string pendingScene;
		private LoadSceneMode pendingMode;

		void Awake()
		{
			if (instance != null && instance != this)
			{
				Destroy(gameObject);
				return;
			}
			instance = this;
			Init();
		}

		void OnDestroy()
		{
			SceneManager.sceneLoaded -= OnSceneLoaded;
		}

		private void Init()
		{
			if (offers != null) return;
			DontDestroyOnLoad(gameObject);
			SceneManager.sceneLoaded += OnSceneLoaded;

			GameObject fade = new GameObject("SceneFade", typeof(Canvas), typeof(Image));
			fade.transform.SetParent(transform, false);
			fade.GetComponent<Canvas>().sortingOrder = short.MaxValue;
			fadeImage = fade.GetComponent<Image>();
			fadeImage.color = new Color(0, 0, 0, 0);
			fade.SetActive(false);

			offers = new List<SceneOffer>();
			foreach (Type type in typeof(SceneLoader).Assembly.GetTypes())
			{
				if (type.IsAbstract || !typeof(SceneOffer).IsAssignableFrom(type)) continue;
				if (!type.IsDefined(typeof(InitializeSceneOfferAttribute), false)) continue;
				SceneOffer offer = (SceneOffer)Activator.CreateInstance(type);
				offer.SceneClosed += () => OfferSceneClosed(offer);
				offers.Add(offer);
			}
			ApplySceneOffers(SceneManager.GetActiveScene().name);
		}

		public void SwitchToScene(Scenes scene, TransitionMethod transitionMethod = TransitionMethod.Default, float time = -1f, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (switchTween.IsActive()) return;
			string current = SceneManager.GetActiveScene().name;
			string target = scene.ToString();
			// An offer with a scene of its own goes in between; the asked-for scene follows when
			// that scene is closed.
			foreach (SceneOffer offer in offers)
			{
				if (offer.OfferScene() == null || !offer.CanBeShown(current)) continue;
				if (offer.OnShow(current) != OfferReply.Proceed) continue;
				shownOffer = offer;
				pendingScene = target;
				pendingMode = mode;
				target = offer.OfferScene();
				mode = LoadSceneMode.Single;
				break;
			}
			Load(target, time, mode);
		}

		private void Load(string sceneName, float time, LoadSceneMode mode)
		{
			currentFadeTime = time < 0 ? fadeTime : time;
			fadeImage.gameObject.SetActive(true);
			DOTween.Kill(fadeImage);
			switchTween = fadeImage.DOFade(1, currentFadeTime).SetUpdate(true).OnComplete(() =>
			{
				SceneManager.LoadScene(sceneName, mode);
			});
		}

		private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			ApplySceneOffers(scene.name);
			switchTween = null;
			DOTween.Kill(fadeImage);
			fadeImage.DOFade(0, currentFadeTime).SetUpdate(true).OnComplete(() =>
			{
				fadeImage.gameObject.SetActive(false);
			});
		}

		/// <summary>
		/// Offers without a scene of their own are shown on the scenes of their list and closed
		/// on the others.
		/// </summary>
		private void ApplySceneOffers(string sceneName)
		{
			foreach (SceneOffer offer in offers.Where(o => o.OfferScene() == null))
			{
				if (offer.CanBeShown(sceneName)) offer.OnShow(sceneName);
				else offer.OnClose();
			}
		}

		private void OfferSceneClosed(SceneOffer offer)
		{
			if (offer != shownOffer || offer.OnClose() != OfferReply.Proceed) return;
			shownOffer = null;
			Load(pendingScene, -1f, pendingMode);
		}
	}
}
