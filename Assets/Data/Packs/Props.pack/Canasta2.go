# Basket: the rim (BoneHoop) sits at DummyLocation's origin, the board behind it (-x); colliders are boxes round their meshes:
# the rim's front lip (aro), the lid over the hoop that a missed shot hits (tapa), the board
.=Canasta2
DummyLocation/DummyRoot/BoneBoard @ -0.4 0.3 0
DummyLocation/DummyRoot/BoneBoard/BoneHoop @ 0.4 -0.3 0
DummyLocation/DummyRoot/BoneBoard/BoneHoop/ColliderAro: MeshFilter(sharedMesh=aro), MeshCollider
DummyLocation/DummyRoot/BoneBoard/BoneHoop/ColliderTapa: MeshFilter(sharedMesh=tapa), MeshCollider
DummyLocation/DummyRoot/BoneBoard/ColliderTablero: BoxCollider(size=0.05 1.05 1.8)
Red/Cloth: InteractiveCloth
