/*
 * Builds the level scene in code: a SceneContext with a NonogramInstaller, a camera and event
 * system, a Counter with numbered sprites, the field canvas, and a UI canvas holding the top bar,
 * palette, hud and popups. Serialized fields are filled through SceneKit.Set by field name, so
 * renaming a field on any of these components breaks only when the scene is built. The raycaster
 * gets both canvases' GraphicRaycasters. The installer's fields are set last, once each object
 * they point to exists.
 */
using System.Collections.Generic;
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.Count;
using Peltalix.Nonogram.CodeBase.DI;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Preview;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel.CreatingButtons;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel.DrawStateSwitch;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel.HUD;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel.SettingFoldoutGroup;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.NonogramScrollRect;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Palette;
using Peltalix.Nonogram.CodeBase.UI;
using Peltalix.Nonogram.CodeBase.UI.Switch;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Peltalix.Player.SceneKit;

namespace Peltalix.Player
{
    // Scene 1: the level, a field canvas (cells, hints, preview) under a UI canvas (hud, palette, popups).
    public static class LevelScene
    {
        /// <summary>
        /// CellSize and CellSpacing go into every GridLayoutGroup made by Layout, so cells and
        /// hints share an 81 pitch. Board is 15 × 81 − 4 = 1211, which is fifteen cells with
        /// fourteen gaps.
        /// </summary>
        private const float CellSize = 77;
        private const float CellSpacing = 4;
        // Room for the biggest bundled board (15 cells); cells and hints align to the grid's top-left corner.
        private const float Board = 15 * (CellSize + CellSpacing) - CellSpacing;
        /// <summary>
        /// RowHintsWidth and ColumnHintsHeight size the areas left of and above the grid; together
        /// with _corner they leave the preview holder at 300 by 480 in the content's top-left.
        /// </summary>
        private const float RowHintsWidth = 300;
        private const float ColumnHintsHeight = 480;
        /// <summary>
        /// Sprites for the numbers 1 to 80: index i is built from the text of i + 1.
        /// </summary>
        private const int CounterSprites = 80;
        // The grid's top-left corner in the field content (from its top-left).
        private static readonly Vector2 _corner = new Vector2(RowHintsWidth, -500);
        private static readonly Color _fieldColor = Constants.TransparentColor;

        public static void Build()
        {
            // SceneContext and its installer share one object, and the installers list is written
            // by field name right after.
            GameObject contextGo = Go("SceneContext");
            var context = contextGo.AddComponent<SceneContext>();
            var installer = contextGo.AddComponent<NonogramInstaller>();
            Set(context, "_installers", new List<MonoInstaller> { installer });

            Camera camera = MainCamera();
            var eventSystem = Go("EventSystem").AddComponent<EventSystem>();

            var counter = Go("Counter").AddComponent<Counter>();
            var numbers = new Sprite[CounterSprites];

            for (int i = 0; i < numbers.Length; i++)
            {
                numbers[i] = Placeholder((i + 1).ToString());
            }

            // The array goes to the private _sprites field, so its order is the Counter's sprite
            // order.
            Set(counter, "_sprites", numbers);

            // The field is built first; its scroll rect and grid generator come back through out
            // parameters for the raycaster and installer.
            NonogramField field = BuildField(out SnapRightClickScrollRect scroll, out NonogramCanvasGridGenerator grid);
            Canvas ui = Canvas("UICanvas", null, 10);
            BuildTopBar(ui.transform);
            BuildPalette(ui.transform);
            BuildHud(ui.transform);
            UIService windows = BuildWindows(ui.transform);

            var raycaster = Go("FiledRaycaster").AddComponent<FiledRaycaster>();
            Set(raycaster, ("_camera", camera), ("_fieldGraphicRaycaster", field.GetComponent<GraphicRaycaster>()),
                ("_uiGraphicRaycaster", ui.GetComponent<GraphicRaycaster>()), ("_eventSystem", eventSystem), ("_clickDelay", 0.05f));

            // This is set last, because every object named here has been built above.
            Set(installer, ("_filedRaycaster", raycaster), ("_gridGenerator", grid), ("_uiService", windows),
                ("_rightClickScrollRect", scroll), ("_counter", counter), ("_nonogramField", field));
        }

        // Field canvas > scroll rect > content: preview in the corner, column hints above, row hints left of the grid.
        private static NonogramField BuildField(out SnapRightClickScrollRect scroll, out NonogramCanvasGridGenerator gridGenerator)
        {
            Canvas canvas = Canvas("FieldCanvas", null, 0);
            var field = canvas.gameObject.AddComponent<NonogramField>();
            // Turning raycastTarget off keeps the background out of the GraphicRaycaster's hits.
            Image("FieldBackground", canvas.transform, _fieldColor).raycastTarget = false;

            RectTransform scrollRect = Ui("FieldScroll", canvas.transform);
            scroll = scrollRect.gameObject.AddComponent<SnapRightClickScrollRect>();
            // An Image with alpha 0 still takes raycasts, so a drag on empty space inside the
            // viewport reaches the scroll rect.
            Image viewport = Image("Viewport", scrollRect, new Color(0, 0, 0, 0));
            // The content stays centred when a zoom resizes the canvas.
            RectTransform content = Place(Ui("Content", viewport.transform), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(1080, 1920), Vector2.zero);
            scroll.content = content;
            scroll.viewport = viewport.rectTransform;
            scroll.horizontal = true;
            scroll.vertical = true;
            // Unrestricted lets the content move past the viewport edges with no elastic pull
            // back.
            scroll.movementType = ScrollRect.MovementType.Unrestricted;

            // The preview square: its layout group sizes it from the LayoutElement the field sets.
            RectTransform holder = Place(Ui("PreviewHolder", content), new Vector2(0, 1), new Vector2(1, 0),
                new Vector2(RowHintsWidth, ColumnHintsHeight), _corner);
            // The holder's bottom-right pivot sits on _corner (300, −500), so it covers x 0 to 300
            // and y −500 to −20 from the content's top-left. That puts it left of the column hints
            // and above the row hints.
            var holderLayout = holder.gameObject.AddComponent<VerticalLayoutGroup>();
            // LowerRight keeps the preview in the holder corner that touches the grid's corner,
            // whatever size it takes.
            holderLayout.childAlignment = TextAnchor.LowerRight;
            // With size control on and expand off, the preview gets its LayoutElement's preferred
            // size, 150 by 150 here, not the holder's full 300 by 480.
            holderLayout.childControlWidth = holderLayout.childControlHeight = true;
            holderLayout.childForceExpandWidth = holderLayout.childForceExpandHeight = false;
            var preview = Ui("FieldPreview", holder).gameObject.AddComponent<RawImage>();
            preview.raycastTarget = false;
            var previewElement = preview.gameObject.AddComponent<LayoutElement>();
            previewElement.preferredWidth = previewElement.preferredHeight = 150;
            // PreviewRenderer gets this RawImage as its _previewImage field.
            Set(preview.gameObject.AddComponent<PreviewRenderer>(), "_previewImage", preview);

            // Cells fill column by column (Cell_x_y at column x, row y) from the grid's top-left corner.
            RectTransform gridRect = Place(Ui("Grid", content), new Vector2(0, 1), new Vector2(0.5f, 0.5f), new Vector2(Board, Board),
                _corner + new Vector2(Board / 2, -Board / 2));
            // The grid's centre pivot sits at _corner + (605.5, −605.5) = (905.5, −1105.5), which
            // puts its top-left exactly on _corner; Layout starts it with one fixed column.
            GridLayoutGroup gridLayout = Layout(gridRect, GridLayoutGroup.Corner.UpperLeft, GridLayoutGroup.Axis.Vertical,
                GridLayoutGroup.Constraint.FixedColumnCount, TextAnchor.UpperLeft);
            // The generator receives the cell parent and layout, the separator prefabs, and the
            // offsets (35, 0) for row labels and (0, −25) for column labels.
            gridGenerator = gridRect.gameObject.AddComponent<NonogramCanvasGridGenerator>();
            Set(gridGenerator, ("_cellPrefab", CellPrefab()), ("_cellParent", gridRect), ("_gridLayoutGroup", gridLayout),
                ("_separator", SeparatorPrefab()), ("_separatorText", SeparatorTextPrefab()),
                ("_offsetSeparatorRowsText", new Vector2(35, 0)), ("_offsetSeparatorColumnsText", new Vector2(0, -25)));

            // Column hints grow up from the grid's top edge, row hints left from its left edge; made after
            // the grid, so a hint kept on screen over it is drawn and hit above it.
            RectTransform columnView = HintView("ColumnHintsView", content, new Vector2(0, 0), new Vector2(Board, ColumnHintsHeight), new Vector2(0.5f, 0));
            // Column hints pin to the view's bottom-left and start at LowerLeft, the corner beside
            // the grid's top-left cell.
            NonogramCanvasHintGenerator columns = Hints("ColumnHints", columnView, new Vector2(0, 0), GridLayoutGroup.Corner.LowerLeft,
                GridLayoutGroup.Axis.Vertical, GridLayoutGroup.Constraint.FixedRowCount, TextAnchor.LowerLeft);
            // With its top-right pivot on _corner, the row area spans x 0 to 300 and y −500 to
            // −1711. The view's right-middle pivot makes a width change grow leftward from the
            // grid.
            RectTransform rowView = HintView("RowHintsView", content, new Vector2(1, 1), new Vector2(RowHintsWidth, Board), new Vector2(1, 0.5f));
            // Row hints pin to the view's top-right and start at UpperRight, the corner beside the
            // grid's top-left cell.
            NonogramCanvasHintGenerator rows = Hints("RowHints", rowView, new Vector2(1, 1), GridLayoutGroup.Corner.UpperRight,
                GridLayoutGroup.Axis.Horizontal, GridLayoutGroup.Constraint.FixedColumnCount, TextAnchor.UpperRight);

            // The holder's VerticalLayoutGroup goes into _layoutObjects along with the three
            // GridLayoutGroups, which is why the list is typed MonoBehaviour.
            Set(field, ("_layoutObjects", new List<MonoBehaviour> { holderLayout, gridLayout, columns.GetComponent<GridLayoutGroup>(), rows.GetComponent<GridLayoutGroup>() }),
                ("_nonogramCanvasGridGenerator", gridGenerator), ("_nonogramCanvasHintColumnGenerator", columns),
                ("_nonogramCanvasHintRowGenerator", rows), ("_previewLayoutElement", previewElement),
                ("_previewRectTransform", preview.rectTransform), ("_hintRowRectTransform", rowView),
                ("_hintColumnRectTransform", columnView), ("_gridRectTransform", gridRect), ("_scrollRect", scroll), ("_canvas", canvas));
            return field;
        }

        // A hint area at the grid corner with its view stretched over it (the field re-stretches and sizes it).
        private static RectTransform HintView(string name, Transform content, Vector2 pivot, Vector2 size, Vector2 viewPivot)
        {
            // The area's name swaps View for Area, e.g. ColumnHintsView gives ColumnHintsArea; the
            // pivot decides which corner of the area sits on _corner.
            RectTransform area = Place(Ui(name.Replace("View", "Area"), content), new Vector2(0, 1), pivot, size, _corner);
            RectTransform view = Ui(name, area);
            // Only the pivot is set here; the view keeps its default anchors until the field
            // stretches it.
            view.pivot = viewPivot;
            return view;
        }

        private static NonogramCanvasHintGenerator Hints(string name, RectTransform view, Vector2 anchor, GridLayoutGroup.Corner corner,
            GridLayoutGroup.Axis axis, GridLayoutGroup.Constraint constraint, TextAnchor alignment)
        {
            // Pinned to the grid side of the view, so hints stay in line with the cells when the field resizes the view.
            RectTransform parent = Place(Ui(name, view), anchor, anchor, view.parent.GetComponent<RectTransform>().sizeDelta, Vector2.zero);
            GridLayoutGroup layout = Layout(parent, corner, axis, constraint, alignment);
            var generator = parent.gameObject.AddComponent<NonogramCanvasHintGenerator>();
            Set(generator, ("_hintPrefab", HintPrefab()), ("_emptyHintPrefab", UiPrefab("EmptyHint")), ("_hintParent", parent),
                ("_gridLayoutGroup", layout));
            return generator;
        }

        private static GridLayoutGroup Layout(RectTransform rect, GridLayoutGroup.Corner corner, GridLayoutGroup.Axis axis,
            GridLayoutGroup.Constraint constraint, TextAnchor alignment)
        {
            var layout = rect.gameObject.AddComponent<GridLayoutGroup>();
            layout.cellSize = new Vector2(CellSize, CellSize);
            layout.spacing = new Vector2(CellSpacing, CellSpacing);
            layout.startCorner = corner;
            layout.startAxis = axis;
            layout.constraint = constraint;
            // Every grid starts with one fixed row or column.
            layout.constraintCount = 1;
            // The alignment puts each grid's children in the corner they start from.
            layout.childAlignment = alignment;
            return layout;
        }

        private static CellCanvas CellPrefab()
        {
            GameObject cell = UiPrefab("Cell");
            cell.AddComponent<Image>().color = new Color(0.93f, 0.93f, 0.9f, 1);
            // Fill is 69 against the cell's 77, leaving 8 of background across, 4 on each side if
            // centred.
            Image fill = Mark("Fill", cell.transform, Color.white, null, 69);
            // Selected covers the full 77 square, and Empty shows a cross sprite at 60.
            Set(cell.AddComponent<CellCanvas>(), ("_colorFill", fill), ("_empty", Mark("Empty", cell.transform, Color.gray, "Cross", 60)),
                ("_selected", Mark("Selected", cell.transform, new Color(0.4f, 0.7f, 1, 0.3f), null, CellSize)));
            return cell.GetComponent<CellCanvas>();
        }

        private static HintCanvas HintPrefab()
        {
            GameObject hint = UiPrefab("Hint");
            Image background = hint.AddComponent<Image>();
            // Amount is the only mark made active; Empty and Selected start hidden.
            Image amount = Mark("Amount", hint.transform, Color.white, null, 60, true);
            Set(hint.AddComponent<HintCanvas>(), ("_amount", amount), ("_background", background),
                ("_empty", Mark("Empty", hint.transform, new Color(1, 1, 1, 0.8f), "Cross", 60)),
                ("_selected", Mark("Selected", hint.transform, new Color(0.4f, 0.7f, 1, 0.3f), null, CellSize)));
            return hint.GetComponent<HintCanvas>();
        }

        // An overlay image that ignores the pointer, inactive unless told.
        private static Image Mark(string name, Transform parent, Color color, string sprite, float size, bool active = false)
        {
            Image image = At(Image(name, parent, color), size, size);
            // With no sprite name, the Image has no sprite and draws as a plain coloured square.
            image.sprite = sprite != null ? Placeholder(sprite) : null;
            image.raycastTarget = false;
            image.gameObject.SetActive(active);
            return image;
        }

        // Dividers are placed by hand from the grid's top-left corner, outside its layout.
        private static Image SeparatorPrefab()
        {
            GameObject go = UiPrefab("Separator");
            // With a top-left anchor and a centre pivot, an anchoredPosition is the separator's
            // centre measured from the parent's top-left.
            Place((RectTransform)go.transform, new Vector2(0, 1), new Vector2(0.5f, 0.5f), new Vector2(8, 8), Vector2.zero);
            // ignoreLayout keeps the grid's GridLayoutGroup from placing a separator as if it were
            // a cell.
            go.AddComponent<LayoutElement>().ignoreLayout = true;
            var image = go.AddComponent<Image>();
            image.color = Constants.SeparatorColor;
            image.raycastTarget = false;
            return image;
        }

        private static TMP_Text SeparatorTextPrefab()
        {
            // Prefab is used rather than UiPrefab because TextMeshProUGUI brings its own
            // RectTransform, which Place then sets to 60 by 40.
            GameObject go = Prefab("SeparatorText");
            var label = go.AddComponent<TextMeshProUGUI>();
            Place(label.rectTransform, new Vector2(0, 1), new Vector2(0.5f, 0.5f), new Vector2(60, 40), Vector2.zero);
            label.font = Font;
            label.fontSize = 24;
            label.raycastTarget = false;
            return label;
        }

        // Zoom buttons top-left, the settings foldout top-right.
        private static void BuildTopBar(Transform parent)
        {
            // Buttons are 110 wide starting at x 20, so zoom-out at 150 leaves a 20 gap; the steps
            // +0.2 and −0.2 go into each ZoomButton's _zoomValue.
            Zoom("ZoomIn", parent, "+", 20, 0.2f);
            Zoom("ZoomOut", parent, "-", 150, -0.2f);

            // Pinned top-right and inset 20 both ways, the foldout spans y −20 to −130.
            Button foldout = Place(Button("SettingsFoldout", parent, null), new Vector2(1, 1), new Vector2(1, 1), new Vector2(110, 110), new Vector2(-20, -20));
            Image arrow = At(Image("FoldoutArrow", foldout.transform, Color.gray), 60, 60);
            arrow.sprite = Placeholder("Arrow");
            arrow.raycastTarget = false;
            // The group starts at −150, 20 below the foldout's bottom edge, and hangs 400 down
            // from there.
            RectTransform group = Place(Ui("SettingsGroup", parent), new Vector2(1, 1), new Vector2(1, 1), new Vector2(200, 400), new Vector2(-20, -150));
            var groupLayout = group.gameObject.AddComponent<VerticalLayoutGroup>();
            groupLayout.childAlignment = TextAnchor.UpperRight;
            // With size control off, children keep the sizes given to them, such as the settings
            // button's 200 by 110.
            groupLayout.childControlWidth = groupLayout.childControlHeight = false;
            groupLayout.childForceExpandWidth = groupLayout.childForceExpandHeight = false;
            At(Button("SettingsButton", group, "Settings"), 200, 110).gameObject.AddComponent<SettingsButton>();
            // ShowFoldoutGroupButton gets the foldout's button and arrow, and it gets the group as
            // a VerticalLayoutGroup for its popup.
            Set(foldout.gameObject.AddComponent<ShowFoldoutGroupButton>(), ("_openSettingsButton", foldout), ("_openSettingsImage", arrow),
                ("_settingPopup", groupLayout));
        }

        private static void Zoom(string name, Transform parent, string label, float x, float step)
        {
            // Top-left anchor and pivot, so x is the button's left edge and −20 is its top.
            Button button = Place(Button(name, parent, label), new Vector2(0, 1), new Vector2(0, 1), new Vector2(110, 110), new Vector2(x, -20));
            Set(button.gameObject.AddComponent<ZoomButton>(), "_zoomValue", step);
        }

        // Swatches in rows above the hud; the selected mark moves onto the chosen swatch.
        private static void BuildPalette(Transform parent)
        {
            // Anchored at the bottom centre and raised 240, its 230 height sits 20 above the
            // 220-high hud.
            RectTransform root = Place(Ui("Palette", parent), new Vector2(0.5f, 0), new Vector2(0.5f, 0), new Vector2(1000, 230), new Vector2(0, 240));
            RectTransform swatches = Ui("Swatches", root);
            var layout = swatches.gameObject.AddComponent<GridLayoutGroup>();
            layout.cellSize = new Vector2(100, 100);
            layout.spacing = new Vector2(12, 12);
            layout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            // Eight columns of 100 with 12 spacing are 8 × 100 + 7 × 12 = 884 wide, inside the
            // 1000; two rows take 212 of the 230.
            layout.constraintCount = 8;
            layout.childAlignment = TextAnchor.UpperCenter;
            // 116 is a swatch's 100 plus 8 on each side, so the mark frames whichever swatch it
            // sits on.
            Image mark = At(Image("SelectedMark", root, new Color(1, 1, 1, 0.5f)), 116, 116);
            mark.sprite = Placeholder("SelectedFrame");
            mark.raycastTarget = false;

            GameObject swatch = UiPrefab("Swatch");
            ((RectTransform)swatch.transform).sizeDelta = new Vector2(100, 100);
            var image = swatch.AddComponent<Image>();
            var button = swatch.AddComponent<Button>();
            Image icon = At(Image("SwatchIcon", swatch.transform, Color.white), 70, 70);
            icon.sprite = Placeholder("Eraser");
            icon.raycastTarget = false;
            RectTransform edit = Box("EditButtons", swatch.transform, 100, 220, 0, 170);
            // The delete and edit buttons sit in EditButtons, which PaletteColorView also receives
            // as a whole, as _editButtons.
            Set(swatch.AddComponent<PaletteColorView>(), ("_image", image), ("_icon", icon), ("_button", button),
                ("_delete", At(Button("DeleteColor", edit, "Delete"), 100, 100, 0, -55)),
                ("_edit", At(Button("EditColor", edit, "Edit"), 100, 100, 0, 55)), ("_editButtons", edit.gameObject));

            // Swatches go under the Swatches grid, while the selected mark is a sibling outside
            // it, so the grid doesn't lay it out.
            Set(root.gameObject.AddComponent<PaletteView>(), ("_colorPrefab", swatch.GetComponent<PaletteColorView>()),
                ("_parent", swatches), ("_selectedMark", mark.transform));
        }

        // The bottom panel: the gameplay group (hint, undo, draw switch, exit) or the creating group (save, edit).
        private static void BuildHud(Transform parent)
        {
            // Full 1080 width, 220 high, anchored and pivoted at the bottom centre.
            RectTransform root = Place(Ui("Hud", parent), new Vector2(0.5f, 0), new Vector2(0.5f, 0), new Vector2(1080, 220), Vector2.zero);
            root.gameObject.AddComponent<Image>().color = new Color(0.15f, 0.2f, 0.25f, 1);

            RectTransform gameplay = Ui("GameplayGroup", root);
            // The gameplay buttons run 260 apart at x −390, −130, 130 (the draw switch) and 390.
            Button hint = At(Button("HintButton", gameplay, null), 200, 160, -390);
            // The hint count is a label inside the hint button, handed to HintButton as
            // _hintAmount.
            Set(hint.gameObject.AddComponent<HintButton>(), ("_button", hint), ("_hintAmount", At(Label("HintAmount", hint.transform, "0"), 180, 60, 0, -40)));
            Label("HintButtonLabel", hint.transform, "Hint");
            Button undo = At(Button("UndoButton", gameplay, "Undo"), 200, 160, -130);
            Set(undo.gameObject.AddComponent<MoveBackButton>(), "_moveBackButton", undo);
            BuildDrawSwitch(gameplay);
            At(Button("ExitButton", gameplay, "Exit"), 200, 160, 390).gameObject.AddComponent<ExitButton>();

            RectTransform creating = Ui("CreatingGroup", root);
            // The creating group's two buttons sit at x −200 and 200 in the same hud space as the
            // gameplay group.
            At(Button("SaveButton", creating, "Save"), 300, 160, -200).gameObject.AddComponent<SaveCustomNonogramButton>();
            At(Button("CreatingButton", creating, "Edit"), 300, 160, 200).gameObject.AddComponent<CreatingNewOpenPopup>();
            // Both groups are built in the same hud area, and Hud holds them as _gameplayButton
            // and _creatingButton.
            Set(root.gameObject.AddComponent<Hud>(), ("_gameplayButton", gameplay.gameObject), ("_creatingButton", creating.gameObject));
        }

        // Colour mode on the left (the selected colour), cross mode on the right; the knob moves between them.
        private static void BuildDrawSwitch(Transform parent)
        {
            Button button = At(Button("DrawSwitch", parent, null), 240, 120, 130);
            // Left and right are 10 by 10 markers at x −60 and 60, given to the Switch as the
            // knob's two positions; the knob itself is built at −60.
            RectTransform left = Box("SwitchLeft", button.transform, 10, 10, -60);
            RectTransform right = Box("SwitchRight", button.transform, 10, 10, 60);
            Image knob = At(Image("SwitchKnob", button.transform, new Color(0.8f, 0.8f, 0.8f, 1)), 110, 110, -60);
            knob.raycastTarget = false;

            Image color = At(Image("SwitchColor", button.transform, Color.white), 70, 70, -60);
            color.raycastTarget = false;
            // The eraser is a child of the colour image, so it moves and hides with it.
            Image eraser = At(Image("SwitchEraser", color.transform, Color.white), 60, 60);
            eraser.sprite = Placeholder("Eraser");
            eraser.raycastTarget = false;
            // The colour image and eraser are built after the knob, so they draw above it at the
            // left position.
            Set(color.gameObject.AddComponent<ColorSwitchObject>(), ("_colorImage", color), ("_emptyColorImage", eraser));

            // The Switch gets _defaultState true and a 0.3 s move; each side's icon sits above its
            // marker, at y 40.
            Set(button.gameObject.AddComponent<Switch>(), ("_defaultState", true), ("_leftSwitch", Switchable("BrushIcon", button.transform, "Brush", -60)),
                ("_rightSwitch", Switchable("CrossIcon", button.transform, "Cross", 60)), ("_switchImage", knob),
                ("_leftPosition", left), ("_rightPosition", right), ("_switchDuration", 0.3f));
            // DrawerStateSwitcher gets the Switch on the same button object.
            Set(button.gameObject.AddComponent<DrawerStateSwitcher>(), "_switch", button.GetComponent<Switch>());
        }

        private static SwitchableObject Switchable(string name, Transform parent, string sprite, float x)
        {
            Image image = At(Image(name, parent, Color.white), 50, 50, x, 40);
            image.sprite = Placeholder(sprite);
            image.raycastTarget = false;
            var switchable = image.gameObject.AddComponent<EmptySwitchableObject>();
            // Icons change between full white and white at 0.35 alpha over 0.2 s.
            Set(switchable, ("_image", image), ("_activeColor", Color.white), ("_disableColor", new Color(1, 1, 1, 0.35f)),
                ("_changeColorDuration", 0.2f));
            return switchable;
        }

        // The level's popups under the UIService; all start hidden.
        private static UIService BuildWindows(Transform parent)
        {
            // The windows root gets the UIService, and each popup is a child of it.
            RectTransform root = Ui("Windows", parent);
            var service = root.gameObject.AddComponent<UIService>();

            RectTransform win = Popup("WinPopup", root, 900, 1100, out RectTransform panel);
            At(Label("WinTitle", panel, "Level complete!"), 800, 100, 0, 450);
            // The win picture takes no pointer hits and sits at y 60 on the panel.
            RawImage picture = At(Ui("WinPreview", panel).gameObject.AddComponent<RawImage>(), 600, 600, 0, 60);
            picture.raycastTarget = false;
            Set(win.gameObject.AddComponent<WinLevelPopup>(), ("_previewImage", picture),
                ("_next", At(Button("WinNextButton", panel, "Next"), 360, 130, -200, -420)),
                ("_menu", At(Button("WinMenuButton", panel, "Menu"), 360, 130, 200, -420)));

            RectTransform mistakes = Popup("MistakesPopup", root, 900, 700, out panel);
            At(Label("MistakesText", panel, "There are mistakes on the board"), 800, 100, 0, 220);
            // The toggle starts off and is passed as _notShowToggle.
            Toggle dontShow = At(Toggle("DontShowToggle", panel, "Don't show", false), 500, 100, 0, 60);
            Set(mistakes.gameObject.AddComponent<MistakesPopup>(), ("_showMistakes", At(Button("ShowMistakesButton", panel, "Show"), 360, 130, -200, -200)),
                ("_hide", At(Button("HideMistakesButton", panel, "Hide"), 360, 130, 200, -200)), ("_notShowToggle", dontShow));

            RectTransform trivial = Popup("TrivialLinesPopup", root, 900, 600, out panel);
            At(Label("TrivialLinesText", panel, "Fill the lines with one solution?"), 800, 100, 0, 150);
            Set(trivial.gameObject.AddComponent<TrivialLinesPopup>(), ("_showLines", At(Button("ShowLinesButton", panel, "Fill"), 360, 130, -200, -150)),
                ("_hide", At(Button("HideLinesButton", panel, "Hide"), 360, 130, 200, -150)));

            RectTransform picker = Popup("ColorPickerPopup", root, 900, 1000, out panel);
            // The add and edit icons share one spot at (−350, 400), and the popup gets both.
            Image add = At(Image("AddColorIcon", panel, Color.white), 100, 100, -350, 400);
            add.sprite = Placeholder("Plus");
            Image edit = At(Image("EditColorIcon", panel, Color.white), 100, 100, -350, 400);
            edit.sprite = Placeholder("Pencil");
            // SceneKit.Input is written out in full because the bare name Input would also match
            // UnityEngine.Input.
            Set(picker.gameObject.AddComponent<ColorPickerPopup>(), ("_redInput", At(SceneKit.Input("RedInput", panel, "0"), 500, 100, 0, 250)),
                ("_greenInput", At(SceneKit.Input("GreenInput", panel, "0"), 500, 100, 0, 120)),
                ("_blueInput", At(SceneKit.Input("BlueInput", panel, "0"), 500, 100, 0, -10)),
                ("_colorPreview", At(Image("ColorPreview", panel, Color.white), 200, 200, 0, -200)),
                ("_confirmButton", At(Button("ConfirmColorButton", panel, "OK"), 300, 120, -180, -400)),
                ("_cancelButton", At(Button("CancelColorButton", panel, "Cancel"), 300, 120, 180, -400)), ("_editImage", edit), ("_addImage", add));

            // The popups are hidden last, after their components and children exist.
            win.gameObject.SetActive(false);
            mistakes.gameObject.SetActive(false);
            trivial.gameObject.SetActive(false);
            picker.gameObject.SetActive(false);
            return service;
        }

        private static GameObject UiPrefab(string name)
        {
            GameObject go = Prefab(name);
            // Adding a RectTransform replaces the plain Transform; it starts at one cell size, 77
            // by 77.
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(CellSize, CellSize);
            return go;
        }

        /// <summary>
        /// Setting both anchors to one point makes sizeDelta the real size and anchoredPosition the
        /// pivot's offset from that point; anchor (0, 1) measures from the parent's top-left.
        /// </summary>
        private static T Place<T>(T c, Vector2 anchor, Vector2 pivot, Vector2 size, Vector2 position) where T : Component
        {
            // The cast needs a RectTransform on the component's object and throws
            // InvalidCastException otherwise.
            var rect = (RectTransform)c.transform;
            rect.anchorMin = rect.anchorMax = anchor;
            rect.pivot = pivot;
            rect.sizeDelta = size;
            rect.anchoredPosition = position;
            return c;
        }
    }
}
