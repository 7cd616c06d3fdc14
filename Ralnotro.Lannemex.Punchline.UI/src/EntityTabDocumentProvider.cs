/*
 * Builds the tab for one entity type. It asks the two factories for a view and a view model, binds
 * them through DataContext, and wraps the view in a document titled with the type's display name
 * and a matching icon. The document is wired so that it can only be closed while floating, and a
 * close request docks it back instead of removing it. Callers get the view, the view model and the
 * document together.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using System;
    using System.Windows.Media;
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.UICommon;
    using Ralnotro.Lannemex.Punchline.UIControls;

    public static class EntityTabDocumentProvider
    {
        /// <summary>
        /// Types outside the five supported ones throw InvalidOperationException from the view
        /// factory before anything else is created.
        /// </summary>
        public static EntityTabInfo GetEntityTabLayoutDocument(EntityType entityType)
        {
            EntityTabBaseView entityView = EntityTabViewFactory.GetEntityTabView(entityType);
            var entityViewModel = EntityTabViewModelFactory.GetEntityTabViewModel(entityType);
            var entityTypeDisplayName = DisplayNameProvider.GetEntityTypeDisplayName(entityType);
            entityView.DataContext = entityViewModel;

            CustomLayoutDocument document = new CustomLayoutDocument
            {
                Title = entityTypeDisplayName,
                Content = entityView,
                CanClose = false,
                IconSource = GetImageSource(entityType)
            };

            // Before any property changes, CanClose is reset from IsFloating, so closing is
            // offered only on a floating document.
            document.PropertyChanging += (sender, e) => { if (document.IsFloating) document.CanClose = true; else document.CanClose = false; };
            document.Closing += (sender, e) =>
            {
                // Every close is cancelled, and a floating document is docked again, so the tab is
                // never discarded.
                e.Cancel = true;
                if (document.IsFloating)
                    document.Dock();
            };

            return new EntityTabInfo { View = entityView, ViewModel = entityViewModel, Document = document };
        }

        static ImageSource GetImageSource(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UI;component/Resources/Images/Entity/Account_Big.png", UriKind.RelativeOrAbsolute));
                case EntityType.Campaign:
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UI;component/Resources/Images/Entity/Campaign_Big.png", UriKind.RelativeOrAbsolute));
                case EntityType.AdGroup:
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UI;component/Resources/Images/Entity/AdGroup_Big.png", UriKind.RelativeOrAbsolute));
                case EntityType.Keyword:
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UI;component/Resources/Images/Entity/Keyword_Big.png", UriKind.RelativeOrAbsolute));
                case EntityType.Ad:
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UI;component/Resources/Images/Entity/Ad_Big.png", UriKind.RelativeOrAbsolute));
                // Any other type gets a null icon, though GetEntityTabLayoutDocument would already
                // have thrown for it in the view factory.
                default:
                    return null;
            }
        }
    }
}
